// Stand-in of the Unity engine API: Time (advanced by Host.Step).
namespace UnityEngine {
/// <summary>
/// Unlike Unity, fixedTime here is internal, not public.
/// </summary>
public static class Time {
	public static float time { get; internal set; }
	public static float deltaTime { get; internal set; }
	internal static float fixedTime;
	public static float fixedDeltaTime { get; set; } = 0.02f;
	public static float timeScale { get; set; } = 1;
	public static float realtimeSinceStartup { get; internal set; }
	internal static void Reset() { time = deltaTime = fixedTime = realtimeSinceStartup = 0; fixedDeltaTime = 0.02f; timeScale = 1; }
}
}
