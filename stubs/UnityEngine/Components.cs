// Stand-in of the Unity engine API: Rigidbody, Collider, BoxCollider, Light, ParticleSystem, renderers, Material, Sprite, Canvas.
namespace UnityEngine {
public class Rigidbody : Component {
	public Vector3 velocity;
	/// <summary>
	/// Moves bodies by velocity only, with no gravity or collisions, unlike Unity's physics.
	/// </summary>
	internal static void StepAll(float dt) {
		foreach (var rb in FindObjectsOfType<Rigidbody>())
			rb.transform.position += rb.velocity * dt;
	}
}
public class Collider : Component {
	public bool enabled { get; set; } = true;
}
public class BoxCollider : Collider {
	public Vector3 center, size = Vector3.one;
}
public class Light : Behaviour {
	public float intensity = 1;
}
public class ParticleSystem : Component {
	bool playing = true;
	public bool isPlaying => playing;
	public bool isStopped => !playing;
	void Each(bool withChildren, bool on) { foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.playing = on; }
	public void Play(bool withChildren = true) => Each(withChildren, true);
	public void Stop(bool withChildren = true) => Each(withChildren, false);
}
public class Material : Object { }
public class Renderer : Component {
	Material[] m = new Material[0];
	public bool enabled { get; set; } = true;
	public Material[] materials { get => (Material[])m.Clone(); set => m = value == null ? new Material[0] : (Material[])value.Clone(); }
	/// <summary>
	/// Returns the shared first material, whereas Unity's material gives this renderer its own
	/// copy.
	/// </summary>
	public Material material => m.Length > 0 ? m[0] : null;
}
public class MeshRenderer : Renderer { }
public class TrailRenderer : Renderer { }
public class Sprite : Object { }
public class Canvas : Behaviour { }
}
