// Stand-in of the Unity engine API: UnityEngine.SceneManagement (scene loads take effect at the end of the frame).
using System;
namespace UnityEngine.SceneManagement {
public enum LoadSceneMode { Single, Additive }
public struct Scene {
	public string name { get; internal set; }
}
public static class SceneManager {
	internal static Scene active = new Scene { name = "" };
	internal static string pending;
	public static event Action<Scene, LoadSceneMode> sceneLoaded;
	public static Scene GetActiveScene() => active;
	public static void LoadScene(string sceneName) => pending = sceneName;
	internal static void Reset() { active = new Scene { name = "" }; pending = null; sceneLoaded = null; }
	internal static void Raise(string n) { active = new Scene { name = n }; sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
}
}
