// Stand-in of the Unity engine API: Camera (main, current, field of view).
namespace UnityEngine {
public class Camera : Behaviour {
	static int order;
	int enabledAt = ++order;
	public float fieldOfView = 60;
	void OnEnable() => enabledAt = ++order;
	public static Camera main {
		get { foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c; return null; }
	}
	public static Camera current {
		get {
			Camera best = null;
			foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && (best == null || c.enabledAt > best.enabledAt)) best = c;
			return best;
		}
	}
}
}
