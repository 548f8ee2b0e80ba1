// Stand-in of the Unity engine API: Input (buttons, axes and touches set by the host; no mouse), Touch, TouchPhase.
using System.Collections.Generic;
namespace UnityEngine {
public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
public struct Touch {
	public Vector2 position;
	public TouchPhase phase;
	public Touch(Vector2 position, TouchPhase phase = TouchPhase.Began) { this.position = position; this.phase = phase; }
}
public static class Input {
	static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), pressed = new HashSet<string>();
	static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	static Touch[] ts = new Touch[0];
	public static bool touchSupported { get; set; } = true;
	public static Vector3 mousePosition => Vector3.zero;
	/// <summary>
	/// Unknown button names read as not pressed, whereas Unity throws for a button not set up in
	/// its input settings.
	/// </summary>
	public static bool GetButton(string name) => held.Contains(name);
	public static bool GetButtonDown(string name) => down.Contains(name);
	/// <summary>
	/// Returns the set value at once, without the smoothing Unity's GetAxis applies.
	/// </summary>
	public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
	public static float GetAxisRaw(string name) => GetAxis(name);
	public static int touchCount => ts.Length;
	public static Touch[] touches => (Touch[])ts.Clone();
	public static Touch GetTouch(int i) => ts[i];
	public static bool GetMouseButton(int b) => false;
	public static bool anyKeyDown => down.Count > 0;

	public static void SetButton(string name, bool isHeld) {
		pressed.Remove(name);
		if (isHeld && held.Add(name)) down.Add(name);
		else if (!isHeld) held.Remove(name);
	}
	public static void PressButton(string name) { held.Add(name); down.Add(name); pressed.Add(name); }
	public static void SetAxis(string name, float v) => axes[name] = v;
	public static void SetTouches(params Touch[] touches) => ts = touches == null ? new Touch[0] : (Touch[])touches.Clone();
	internal static void EndFrame() {
		down.Clear();
		foreach (var n in pressed) held.Remove(n);
		pressed.Clear();
	}
	internal static void Reset() {
		held.Clear(); down.Clear(); pressed.Clear(); axes.Clear();
		ts = new Touch[0]; touchSupported = true;
	}
}
}
