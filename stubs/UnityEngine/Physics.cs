// Stand-in of the Unity engine API: Physics.Raycast against axis-aligned collider boxes, RaycastHit.
namespace UnityEngine {
public struct RaycastHit {
	public Vector3 point;
	public float distance;
}
public static class Physics {
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
		hitInfo = default;
		if (direction.sqrMagnitude < 1e-12f) return false;
		var d = direction.normalized;
		bool found = false;
		// Only enabled BoxColliders are tested, as boxes aligned to the world axes, unlike Unity,
		// which tests every collider with its rotation.
		foreach (var b in Object.FindObjectsOfType<BoxCollider>()) {
			if (!b.enabled) continue;
			var t = b.transform; var s = t.lossyScale;
			var c = t.position + Vector3.Scale(b.center, s);
			var h = Vector3.Scale(b.size, s) * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity; bool miss = false;
			for (int i = 0; i < 3 && !miss; i++) {
				float lo = c[i] - Mathf.Abs(h[i]), hi = c[i] + Mathf.Abs(h[i]);
				if (Mathf.Abs(d[i]) < 1e-9f) { miss = origin[i] < lo || origin[i] > hi; continue; }
				float t1 = (lo - origin[i]) / d[i], t2 = (hi - origin[i]) / d[i];
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > near) near = t1;
				if (t2 < far) far = t2;
				miss = near > far;
			}
			if (miss || near < 0 || (found && near >= hitInfo.distance)) continue;
			hitInfo = new RaycastHit { point = origin + d * near, distance = near };
			found = true;
		}
		return found;
	}
}
}
