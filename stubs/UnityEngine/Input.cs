// Stand-in of the Unity engine API: Input (buttons, axes, touches, mouse set by the host), Touch, TouchPhase.
using System.Collections.Generic;
namespace UnityEngine {
public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
public struct Touch {
	public int fingerId;
	public Vector2 position, deltaPosition;
	public TouchPhase phase;
	public Touch(Vector2 position, TouchPhase phase = TouchPhase.Began, int fingerId = 0, Vector2 deltaPosition = default) {
		this.position = position; this.phase = phase; this.fingerId = fingerId; this.deltaPosition = deltaPosition;
	}
}
public static class Input {
	static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), pressed = new HashSet<string>();
	static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	static Touch[] ts = new Touch[0];
	static bool mouse, mouseDown, mouseUp;
	public static bool touchSupported { get; set; } = true;
	public static Vector3 mousePosition { get; private set; }
	public static bool GetButton(string name) => held.Contains(name);
	public static bool GetButtonDown(string name) => down.Contains(name);
	public static bool GetButtonUp(string name) => up.Contains(name);
	public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
	public static float GetAxisRaw(string name) => GetAxis(name);
	public static int touchCount => ts.Length;
	public static Touch[] touches => (Touch[])ts.Clone();
	public static Touch GetTouch(int i) => ts[i];
	public static bool GetMouseButton(int b) => b == 0 && mouse;
	public static bool GetMouseButtonDown(int b) => b == 0 && mouseDown;
	public static bool GetMouseButtonUp(int b) => b == 0 && mouseUp;
	public static bool anyKeyDown => down.Count > 0 || mouseDown;
	public static bool anyKey => held.Count > 0 || mouse;

	public static void SetButton(string name, bool isHeld) {
		pressed.Remove(name);
		if (isHeld && held.Add(name)) { down.Add(name); up.Remove(name); }
		else if (!isHeld && held.Remove(name)) up.Add(name);
	}
	public static void PressButton(string name) { held.Add(name); down.Add(name); up.Remove(name); pressed.Add(name); }
	public static void SetAxis(string name, float v) => axes[name] = v;
	public static void SetTouches(params Touch[] touches) => ts = touches == null ? new Touch[0] : (Touch[])touches.Clone();
	public static void SetMouse(Vector3 position, bool button0) {
		mousePosition = position;
		if (button0 != mouse) { mouse = button0; if (button0) mouseDown = true; else mouseUp = true; }
	}
	internal static void EndFrame() {
		down.Clear(); up.Clear(); mouseDown = mouseUp = false;
		foreach (var n in pressed) if (held.Remove(n)) up.Add(n);
		pressed.Clear();
	}
	internal static void Reset() {
		held.Clear(); down.Clear(); up.Clear(); pressed.Clear(); axes.Clear();
		ts = new Touch[0]; mouse = mouseDown = mouseUp = false; mousePosition = Vector3.zero; touchSupported = true;
	}
}
}
