// Stand-in of the Unity engine API: Camera (main, current, field of view, projection to the screen).
namespace UnityEngine {
public class Camera : Behaviour {
	static int order;
	int enabledAt = ++order;
	public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
	public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1;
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
	public Vector3 WorldToScreenPoint(Vector3 p) {
		var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
		float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), z = Mathf.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
		return new Vector3((v.x / (z * t * aspect) + 1) * 0.5f * Screen.width, (v.y / (z * t) + 1) * 0.5f * Screen.height, v.z);
	}
}
}
