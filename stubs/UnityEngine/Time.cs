// Stand-in of the Unity engine API: Time (advanced by Host.Step).
namespace UnityEngine {
public static class Time {
	public static float time { get; internal set; }
	public static float deltaTime { get; internal set; }
	public static float fixedTime { get; internal set; }
	public static float fixedDeltaTime { get; set; } = 0.02f;
	public static float timeScale { get; set; } = 1;
	public static float realtimeSinceStartup { get; internal set; }
	public static float unscaledDeltaTime { get; internal set; }
	public static int frameCount { get; internal set; }
	internal static void Reset() { time = deltaTime = fixedTime = realtimeSinceStartup = unscaledDeltaTime = 0; frameCount = 0; fixedDeltaTime = 0.02f; timeScale = 1; }
}
}
