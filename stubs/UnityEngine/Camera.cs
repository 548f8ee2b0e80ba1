// Stand-in of the Unity engine API: Camera (main, field of view).
namespace UnityEngine {
public class Camera : Behaviour {
	public float fieldOfView = 60;
	public static Camera main {
		get { foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c; return null; }
	}
}
}
