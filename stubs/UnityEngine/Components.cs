// Stand-in of the Unity engine API: Rigidbody, Collider, BoxCollider, Light, ParticleSystem, renderers, Material, Sprite, Canvas.
namespace UnityEngine {
public class Rigidbody : Component {
	public Vector3 velocity, angularVelocity;
	public bool isKinematic, useGravity = true;
	public Vector3 position { get => transform.position; set => transform.position = value; }
	internal static void StepAll(float dt) {
		foreach (var rb in FindObjectsOfType<Rigidbody>())
			if (!rb.isKinematic) rb.transform.position += rb.velocity * dt;
	}
}
public class Collider : Component {
	public bool enabled { get; set; } = true;
}
public class BoxCollider : Collider {
	public Vector3 center, size = Vector3.one;
}
public class Light : Behaviour {
	public float intensity = 1, range = 10;
	public Color color = Color.white;
}
public class ParticleSystem : Component {
	bool playing = true;
	public bool isPlaying => playing;
	public bool isStopped => !playing;
	public bool isEmitting => playing;
	void Each(bool withChildren, bool on) { foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.playing = on; }
	public void Play(bool withChildren = true) => Each(withChildren, true);
	public void Stop(bool withChildren = true) => Each(withChildren, false);
	public void Clear(bool withChildren = true) { }
}
public class Material : Object {
	public Color color = Color.white;
	public Material() { }
	public Material(Material source) { name = source.name; color = source.color; }
}
public class Renderer : Component {
	Material[] m = new Material[0];
	public bool enabled { get; set; } = true;
	public Material[] materials { get => (Material[])m.Clone(); set => m = value == null ? new Material[0] : (Material[])value.Clone(); }
	public Material[] sharedMaterials { get => materials; set => materials = value; }
	public Material material { get => m.Length > 0 ? m[0] : null; set { if (m.Length == 0) m = new Material[1]; m[0] = value; } }
	public Material sharedMaterial { get => material; set => material = value; }
}
public class MeshRenderer : Renderer { }
public class TrailRenderer : Renderer { }
public class Sprite : Object { }
public class Canvas : Behaviour { }
}
