// Stand-in of the Unity engine API: GameObject (components, activity, tags, Find).
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine {
public sealed class GameObject : Object {
	internal static readonly List<GameObject> all = new List<GameObject>();
	internal static GameObject building;
	internal readonly List<Component> comps = new List<Component>();
	internal bool self = true, keep, asset;
	public string tag { get; set; } = "Untagged";
	public int layer { get; set; }
	public GameObject(string name, params Type[] components) {
		bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
		Init(name, rect ? typeof(RectTransform) : typeof(Transform));
		if (components != null) foreach (var t in components) AddComponent(t);
	}
	internal GameObject(string name, Type transformType, bool _) => Init(name, transformType);
	void Init(string n, Type tt) { name = n; comps.Add(Create(tt)); all.Add(this); }
	internal Component Create(Type t) {
		var prev = building; building = this;
		try { return (Component)Activator.CreateInstance(t, true); } finally { building = prev; }
	}
	public Transform transform => (Transform)comps[0];
	public GameObject gameObject => this;
	public bool activeSelf => self;
	public bool activeInHierarchy { get { var t = transform; for (; ; t = t.par) { if (!t.gameObject.self) return false; if (t.par == null) break; } return !destroyed && !t.gameObject.asset; } }
	public void SetActive(bool value) {
		if (self == value) return;
		bool was = activeInHierarchy; self = value;
		if (was != activeInHierarchy) Host.Propagate(this, !was);
	}
	public bool CompareTag(string t) => tag == t;
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type t) {
		foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
			if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
		if (typeof(Transform).IsAssignableFrom(t)) {
			if (t == typeof(RectTransform) && !(transform is RectTransform)) {
				var old = transform; var n = (RectTransform)Create(t);
				n.lp = old.lp; n.lr = old.lr; n.ls = old.ls; n.par = old.par; n.children.AddRange(old.children);
				foreach (var ch in n.children) ch.par = n;
				if (old.par != null) old.par.children[old.par.children.IndexOf(old)] = n;
				comps[0] = n; old.destroyed = true;
			}
			return transform;
		}
		var c = Create(t); comps.Add(c);
		if (activeInHierarchy) Host.Wake(c);
		return c;
	}
	public T GetComponent<T>() { foreach (var c in comps) if (c is T x && !c.destroyed) return x; return default; }
	public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
	public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
	public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
		var r = new List<T>();
		void Walk(GameObject g) {
			if (!includeInactive && !g.activeInHierarchy) return;
			r.AddRange(g.GetComponents<T>());
			foreach (var ch in g.transform.children) Walk(ch.gameObject);
		}
		Walk(this);
		return r.ToArray();
	}
	/// <summary>
	/// Matches whole names only, whereas Unity's Find also takes a path with slashes.
	/// </summary>
	public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	/// <summary>
	/// Any tag string is accepted here, whereas Unity throws for a tag that is not defined.
	/// </summary>
	public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
}
}
