// Stand-in of the Unity engine API: Component, Behaviour, MonoBehaviour and the script attributes.
using System;
namespace UnityEngine {
public class Component : Object {
	internal GameObject go;
	internal bool awoken, started;
	public Component() { go = GameObject.building; }
	public GameObject gameObject => go;
	public Transform transform => go?.transform;
	public override string name { get => go?.name; set => go.name = value; }
	public string tag { get => go.tag; set => go.tag = value; }
	public bool CompareTag(string t) => go.CompareTag(t);
	public T GetComponent<T>() => go.GetComponent<T>();
	public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
}
public class Behaviour : Component {
	internal bool on = true;
	public bool enabled {
		get => on;
		set {
			if (on == value) return;
			on = value;
			if (awoken && go != null && go.activeInHierarchy) Host.Send(this, value ? Host.OnEnable : Host.OnDisable);
		}
	}
	public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
}
/// <summary>
/// Empty here, with no coroutines or Invoke, which Unity's MonoBehaviour has.
/// </summary>
public class MonoBehaviour : Behaviour { }

[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type t) { m_Type0 = t; } }
/// <summary>
/// The header text is dropped, unlike Unity, which keeps it in a header field.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}
