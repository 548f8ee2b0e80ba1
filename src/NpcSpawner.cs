using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// While enabled, spawns a random prefab at itself every timeSpawn seconds, keeping at most
/// totalSpawns of its own spawns alive. OnActivated runs once it is running.
/// </summary>
public class NpcSpawner : MonoBehaviour {

	public GameObject[] Objectman;
	public float timeSpawn = 6;
	public int totalSpawns = 3;
	public string Tag = "Enemy";
	public Action OnActivated;

	bool activated;
	float spawnedAt = -1000;
	List<GameObject> spawns = new List<GameObject> ();

	void Update () {
		// A handler set after the start still runs, once.
		if (!activated && OnActivated != null) {
			activated = true;
			OnActivated ();
		}

		spawns.RemoveAll ((GameObject o) => o == null);
		if (Objectman == null || Objectman.Length == 0 || spawns.Count >= totalSpawns || Time.time < spawnedAt + timeSpawn)
			return;
		spawnedAt = Time.time;
		GameObject npc = Instantiate (Objectman [UnityEngine.Random.Range (0, Objectman.Length)], transform.position, transform.rotation);
		if (!string.IsNullOrEmpty (Tag)) npc.tag = Tag;
		npc.SetActive (true);
		spawns.Add (npc);
	}
}
