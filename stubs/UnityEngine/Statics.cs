// Stand-in of the Unity engine API: Screen, SystemInfo, Application, PlayerPrefs, Debug, GUI, Handheld, RenderSettings.
using System.Collections.Generic;
namespace UnityEngine {
public static class Screen {
	public static int width { get; set; } = 1280;
	public static int height { get; set; } = 720;
	internal static void Reset() { width = 1280; height = 720; }
}
public static class SystemInfo {
	public static int graphicsMemorySize { get; set; } = 2048;
	public static int processorFrequency { get; set; } = 2000;
	public static int systemMemorySize { get; set; } = 4096;
	internal static void Reset() { graphicsMemorySize = 2048; processorFrequency = 2000; systemMemorySize = 4096; }
}
public static class Application {
	public static bool quitCalled;
	public static string openedURL;
	public static bool isEditor => false;
	public static void Quit() => quitCalled = true;
	public static void OpenURL(string url) => openedURL = url;
	internal static void Reset() { quitCalled = false; openedURL = null; }
}
/// <summary>
/// Values live only in memory and are never written to disk, unlike Unity's PlayerPrefs.
/// </summary>
public static class PlayerPrefs {
	static readonly Dictionary<string, object> d = new Dictionary<string, object>();
	static T Get<T>(string k, T def) => d.TryGetValue(k, out var v) && v is T t ? t : def;
	public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
	public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
	public static void SetInt(string key, int value) => d[key] = value;
	public static void SetString(string key, string value) => d[key] = value;
	public static bool HasKey(string key) => d.ContainsKey(key);
	public static void DeleteKey(string key) => d.Remove(key);
	public static void DeleteAll() => d.Clear();
}
public static class Debug {
	/// <summary>
	/// The message is dropped, unlike Unity, which logs it.
	/// </summary>
	public static void Log(object message) { }
}
public static class GUI {
	public static List<string> labels = new List<string>();
	/// <summary>
	/// Records the text instead of drawing it.
	/// </summary>
	public static void Label(Rect position, string text) => labels.Add(text);
	internal static void BeginFrame() => labels.Clear();
	internal static void Reset() => labels.Clear();
}
public static class Handheld {
	public static void ClearShaderCache() { }
}
public static class RenderSettings {
	public static Color ambientLight = Color.white;
	public static float ambientIntensity = 1;
	internal static void Reset() { ambientLight = Color.white; ambientIntensity = 1; }
}
}
