// Stand-in for the Loom main-thread dispatcher: queued actions run once, at the start of a later
// frame (the host calls RunQueued).
using System;
using System.Collections.Generic;

public static class Loom {
	static readonly List<Action> queue = new List<Action>();

	public static void QueueOnMainThread(Action action) { lock (queue) queue.Add(action); }

	/// <summary>Runs what was queued before this call; actions queued meanwhile wait a frame.</summary>
	internal static void RunQueued() {
		Action[] now;
		lock (queue) { now = queue.ToArray(); queue.Clear(); }
		foreach (Action a in now)
			try { a(); } catch (Exception e) { UnityEngine.Host.Errors.Add(e); } // logged, as the engine does
	}
	internal static void Reset() { lock (queue) queue.Clear(); }
}
