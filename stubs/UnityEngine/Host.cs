// Stand-in of the Unity engine API: the engine's host side (frame loop, script messages, destruction, scene loads).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
namespace UnityEngine {
public static partial class Host {
	public static float FrameTime = 1 / 60f;
	// Exceptions thrown by scripts' messages (logged and skipped, as the engine does).
	public static readonly List<Exception> Errors = new List<Exception>();
	internal static readonly List<(Object o, float t)> destroyQueue = new List<(Object, float)>();
	static float fixedAcc;
	internal const int Awake = 0, Start = 1, FixedUpdate = 2, Update = 3, LateUpdate = 4, OnGUI = 5, OnDestroy = 6, OnEnable = 7, OnDisable = 8;
	static readonly string[] names = { "Awake", "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI", "OnDestroy", "OnEnable", "OnDisable" };
	static readonly Dictionary<Type, MethodInfo[]> cache = new Dictionary<Type, MethodInfo[]>();
	static MethodInfo[] Methods(Type t) {
		if (cache.TryGetValue(t, out var r)) return r;
		r = new MethodInfo[names.Length];
		for (int i = 0; i < names.Length; i++)
			for (var b = t; r[i] == null && b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType)
				r[i] = b.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		return cache[t] = r;
	}
	internal static void Send(Component c, int m) {
		var mi = Methods(c.GetType())[m];
		if (mi == null) return;
		try { mi.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null); }
		catch (Exception e) { Errors.Add(e); Console.Error.WriteLine($"{names[m]} of {c.GetType().Name} on {c.name}: {e}"); }
	}
	internal static void Wake(Component c) {
		if (c.awoken || c.destroyed) return;
		c.awoken = true; Send(c, Awake);
		if (c is Behaviour b && b.on && c.go.activeInHierarchy && !c.destroyed) Send(c, OnEnable);
	}
	internal static void Wake(GameObject g) { foreach (var c in g.comps.ToArray()) if (g.activeInHierarchy) Wake(c); }
	internal static void Propagate(GameObject g, bool on) {
		foreach (var c in g.comps.ToArray()) {
			if (c.destroyed) continue;
			if (on) { if (!c.awoken) Wake(c); else if (c is Behaviour b && b.on) Send(c, OnEnable); }
			else if (c.awoken && c is Behaviour b && b.on) Send(c, OnDisable);
		}
		foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.self) Propagate(ch.gameObject, on);
	}
	internal static void DestroyNow(Object o) {
		if (o is null || o.destroyed) return;
		if (o is GameObject g) {
			foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
			bool act = g.activeInHierarchy;
			foreach (var c in g.comps.ToArray()) Kill(c, act);
			g.destroyed = true;
			var t = g.transform;
			if (t.par != null) t.par.children.Remove(t);
			GameObject.all.Remove(g);
		} else if (o is Component c && !(o is Transform)) { Kill(c, c.go.activeInHierarchy); c.go.comps.Remove(c); }
		else if (!(o is Transform)) o.destroyed = true;
	}
	static void Kill(Component c, bool active) {
		if (c.destroyed) return;
		if (c.awoken) { if (active && c is Behaviour b && b.on) Send(c, OnDisable); Send(c, OnDestroy); }
		c.destroyed = true;
	}
	static void Broadcast(int m) {
		foreach (var g in GameObject.all.ToArray())
			foreach (var c in g.comps.ToArray())
				if (c is Behaviour b && b.started && b.on && !c.destroyed && g.activeInHierarchy && Methods(c.GetType())[m] != null) Send(c, m);
	}
	static void RunStarts() {
		while (true) {
			var todo = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps)
				.OfType<Behaviour>().Where(b => !b.started && b.awoken && b.on && !b.destroyed).ToList();
			if (todo.Count == 0) return;
			foreach (var b in todo) if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; Send(b, Start); }
		}
	}

	public static void Reset() {
		foreach (var g in GameObject.all) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
		GameObject.all.Clear(); destroyQueue.Clear(); Errors.Clear();
		Time.Reset(); Random.InitState(0); fixedAcc = 0; FrameTime = 1 / 60f;
		SceneManager.Reset();
		ResetOthers();
	}
	// A prefab asset: never in the scene (no messages, not found), copied by Instantiate; build it, then instantiate it.
	public static GameObject Prefab(string name, params Type[] components) {
		var g = new GameObject(name, components.Any(t => typeof(RectTransform).IsAssignableFrom(t)) ? typeof(RectTransform) : typeof(Transform), false) { asset = true, keep = true };
		foreach (var t in components) g.AddComponent(t);
		return g;
	}
	public static void SetActiveScene(string name) => SceneManager.active = new Scene { name = name };
	public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
	public static void Run(float seconds) { for (float t = 0; t < seconds - 1e-6f; t += FrameTime) Frame(); }
	static void Frame() {
		Time.realtimeSinceStartup += FrameTime;
		// Every frame lasts exactly FrameTime, whereas Unity's deltaTime follows the real frame
		// length.
		float dt = Time.deltaTime = FrameTime * Time.timeScale, now = Time.time += dt;
		BeginFrameOthers();
		RunStarts();
		fixedAcc += dt;
		float fdt = Time.fixedDeltaTime;
		// Runs every accumulated fixed step, with no cap on the catch-up such as Unity's
		// maximumDeltaTime.
		while (fdt > 0 && fixedAcc >= fdt - 1e-6f) {
			fixedAcc -= fdt; Time.fixedTime += fdt; Time.time = Time.fixedTime; Time.deltaTime = fdt;
			Broadcast(FixedUpdate); FixedStepOthers();
		}
		Time.time = now; Time.deltaTime = dt;
		Broadcast(Update);
		Broadcast(LateUpdate);
		BeginGuiOthers();
		// OnGUI runs once a frame here, whereas Unity calls it for each GUI event, usually several
		// times a frame.
		Broadcast(OnGUI);
		while (true) {
			var due = destroyQueue.Where(d => d.t <= Time.time + 1e-5f).ToList();
			if (due.Count == 0) break;
			destroyQueue.RemoveAll(d => d.t <= Time.time + 1e-5f);
			foreach (var d in due) DestroyNow(d.o);
		}
		destroyQueue.RemoveAll(d => d.o.destroyed);
		if (SceneManager.pending != null) {
			var n = SceneManager.pending; SceneManager.pending = null;
			foreach (var g in GameObject.all.ToArray()) if (!g.destroyed && g.transform.par == null && !g.keep) DestroyNow(g);
			SceneManager.Raise(n);
		}
		EndFrameOthers();
	}
}
}
