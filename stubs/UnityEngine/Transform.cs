// Stand-in of the Unity engine API: Transform (TRS hierarchy) and RectTransform.
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine {
public class Transform : Component, IEnumerable {
	internal Vector3 lp, ls = Vector3.one;
	internal Quaternion lr = Quaternion.identity;
	internal Transform par;
	internal readonly List<Transform> children = new List<Transform>();
	public Vector3 localPosition { get => lp; set => lp = value; }
	public Quaternion localRotation { get => lr; set => lr = value.Norm(); }
	public Vector3 localScale { get => ls; set => ls = value; }
	public Vector3 position {
		get => par == null ? lp : par.TransformPoint(lp);
		set => lp = par == null ? value : par.InverseTransformPoint(value);
	}
	public Quaternion rotation {
		get => par == null ? lr : par.rotation * lr;
		set => lr = par == null ? value.Norm() : (Quaternion.Inverse(par.rotation) * value.Norm()).Norm();
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
	public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
	public Vector3 right => rotation * Vector3.right;
	public Vector3 up => rotation * Vector3.up;
	public Transform parent { get => par; set => SetParent(value, true); }
	public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
	public int childCount => children.Count;
	public Transform GetChild(int i) => children[i];
	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	public void SetParent(Transform p) => SetParent(p, true);
	public void SetParent(Transform p, bool worldPositionStays) {
		if (p == par) return;
		for (var t = p; t != null; t = t.par) if (t == this) return;
		Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
		bool was = gameObject.activeInHierarchy;
		if (par != null) par.children.Remove(this);
		par = null;
		if (p != null) Attach(p);
		if (worldPositionStays) {
			position = wp; rotation = wr;
			if (p != null) { var s = p.lossyScale; ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z)); } else ls = ws;
		}
		if (was != gameObject.activeInHierarchy) Host.Propagate(gameObject, !was);
	}
	internal void Attach(Transform p) { par = p; p.children.Add(this); }
	public Transform Find(string n) {
		var t = this;
		foreach (var part in n.Split('/')) {
			Transform f = null;
			foreach (var c in t.children) if (c.name == part) { f = c; break; }
			if (f == null) return null;
			t = f;
		}
		return t;
	}
	public Transform FindChild(string n) => Find(n);
	static float Div(float a, float b) => b == 0 ? 0 : a / b;
	public Vector3 TransformPoint(Vector3 p) { var v = lp + lr * Vector3.Scale(ls, p); return par == null ? v : par.TransformPoint(v); }
	public Vector3 InverseTransformPoint(Vector3 p) {
		if (par != null) p = par.InverseTransformPoint(p);
		var v = Quaternion.Inverse(lr) * (p - lp);
		return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
	}
	public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
	public void LookAt(Vector3 p) => LookAt(p, Vector3.up);
	public void LookAt(Vector3 p, Vector3 worldUp) { var d = p - position; if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp); }
}
public class RectTransform : Transform {
	public Vector2 sizeDelta;
	/// <summary>
	/// Maps straight onto localPosition, while in Unity anchoredPosition is measured from the
	/// anchors and pivot.
	/// </summary>
	public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
	/// <summary>
	/// Size comes from sizeDelta alone around a centre pivot, unlike Unity, where the pivot and
	/// anchors also shape rect.
	/// </summary>
	public Rect rect => new Rect(-0.5f * sizeDelta.x, -0.5f * sizeDelta.y, sizeDelta.x, sizeDelta.y);
}
}
