// Stand-in of the Unity engine API: UnityEngine.Object (identity, null-on-destroy, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine {
public class Object {
	static int nextId;
	readonly int id = ++nextId;
	internal bool destroyed;
	string _name = "";
	public virtual string name { get => _name; set => _name = value; }
	public int GetInstanceID() => id;
	static bool Dead(Object o) => o is null || o.destroyed;
	public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => !Dead(o);
	public override bool Equals(object o) => o is Object b ? this == b : o is null && destroyed;
	public override int GetHashCode() => id;
	public override string ToString() => Dead(this) ? "null" : $"{name} ({GetType().Name})";

	public static void Destroy(Object obj, float t = 0) { if (obj) Host.destroyQueue.Add((obj, Time.time + t)); }
	public static void DontDestroyOnLoad(Object obj) {
		var go = obj as GameObject ?? (obj as Component)?.gameObject;
		if (go) go.transform.root.gameObject.keep = true;
	}
	public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
	public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	static Object[] FindObjectsOfType(Type t) {
		var r = new List<Object>();
		foreach (var go in GameObject.all.ToArray())
			if (!go.destroyed && go.activeInHierarchy) {
				if (t.IsInstanceOfType(go)) r.Add(go);
				foreach (var c in go.comps) if (t.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
			}
		return r.ToArray();
	}

	public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

	// Copies the GameObject (or the component's GameObject) with its hierarchy.
	static Object Clone(Object original, Vector3? pos, Quaternion? rot) {
		if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
		var srcGo = original as GameObject ?? ((Component)original).gameObject;
		var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		var gos = new List<GameObject>();
		GameObject Copy(GameObject s, Transform p) {
			var d = new GameObject(s.name, s.transform.GetType(), false) { tag = s.tag, layer = s.layer };
			d.self = s.self; gos.Add(d); map[s] = d; map[s.transform] = d.transform;
			var st = s.transform; var dt = d.transform;
			dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
			if (st is RectTransform sr) { var dr = (RectTransform)dt; dr.sizeDelta = sr.sizeDelta; }
			if (p != null) dt.Attach(p);
			foreach (var c in s.comps) if (!(c is Transform) && !c.destroyed) { var k = d.Create(c.GetType()); d.comps.Add(k); map[c] = k; }
			foreach (var ch in st.children.ToArray()) if (!ch.gameObject.destroyed) Copy(ch.gameObject, dt);
			return d;
		}
		var root = Copy(srcGo, null);
		root.name = srcGo.name + "(Clone)";
		if (pos.HasValue) { root.transform.lp = pos.Value; root.transform.lr = rot.Value.Norm(); }
		else { root.transform.lp = srcGo.transform.position; root.transform.lr = srcGo.transform.rotation; }
		foreach (var kv in map.ToArray())
			if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
		foreach (var d in gos) if (d.activeInHierarchy) Host.Wake(d);
		return (Object)map[original];
	}
	static readonly Assembly stubAsm = typeof(Object).Assembly;
	static void CopyFields(object s, object d, Dictionary<object, object> map) {
		for (var t = s.GetType(); t != null && t != typeof(object); t = t.BaseType) {
			if (t == typeof(Behaviour)) { ((Behaviour)d).on = ((Behaviour)s).on; break; }
			if (t == typeof(Component) || t == typeof(Object)) break;
			bool stub = t.Assembly == stubAsm;
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsInitOnly && !stub) continue;
				// Private fields of types outside these stubs are skipped even when marked
				// SerializeField, unlike Unity, which copies such fields into the clone.
				if (!stub && (!f.IsPublic || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
				f.SetValue(d, CopyValue(f.GetValue(s), map));
			}
		}
	}
	static object CopyValue(object v, Dictionary<object, object> map) {
		if (v is null || v is string || v is Delegate || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
		if (map.TryGetValue(v, out var m)) return m;
		if (v is Object) return v;
		var t = v.GetType();
		if (v is Array a) {
			var n = Array.CreateInstance(t.GetElementType(), a.Length); map[v] = n;
			for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
			return n;
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
			var l = (IList)Activator.CreateInstance(t); map[v] = l;
			foreach (var e in (IList)v) l.Add(CopyValue(e, map));
			return l;
		}
		if (!t.IsValueType && t.Assembly == stubAsm) {
			var c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			map[v] = c;
			for (var b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.FieldType.IsPrimitive) f.SetValue(c, CopyValue(f.GetValue(v), map));
			return c;
		}
		// Other reference types, such as a user class or a Dictionary, come back as the same
		// instance, so source and clone share it; Unity instead gives a clone its own copy of a
		// serializable class and the initializer value of a Dictionary, which it does not
		// serialize.
		return v;
	}
}
}
