using UnityEngine;

/// <summary>
/// Spawns the stored aircraft as the player at its own pose and respawns it while lives remain.
/// </summary>
public class PlayerSpawner : MonoBehaviour {

	public GameObject[] AircraftPrefabs;
	public int Lives = 3;

	bool respawnPending;

	void Start () {
		Spawn (false);
	}

	public void AddExtraLives (int lives) {
		Lives += lives;
	}

	public void DoRespawn () {
		Spawn (true);
	}

	/// <summary>
	/// The new aircraft comes on a later frame, once the destroyed one is gone.
	/// </summary>
	public void PlayerDestroyed () {
		Lives -= 1;
		UiController ui = FindObjectOfType<UiController> ();
		if (Lives > 0) {
			if (ui != null) ui.showRespawnMessage (Lives);
			respawnPending = true;
		} else if (ui != null) {
			ui.showPaidRespawns ();
		}
	}

	void Update () {
		if (respawnPending && GameObject.FindGameObjectWithTag ("Player") == null) {
			respawnPending = false;
			Spawn (true);
		}
	}

	/// <summary>
	/// The HUD picks the first aircraft up by itself; a respawn tells it.
	/// </summary>
	void Spawn (bool respawn) {
		if (AircraftPrefabs == null || AircraftPrefabs.Length == 0) return;
		GameObject prefab = AircraftPrefabs [0];
		string id = EncryptedPrefs.GetString ("aircraft", prefab.GetComponent<FlightSystem> ().ID);
		foreach (GameObject p in AircraftPrefabs) {
			if (p.GetComponent<FlightSystem> ().ID == id) prefab = p;
		}
		GameObject player = Instantiate (prefab, transform.position, transform.rotation);
		player.tag = "Player";
		player.SetActive (true);

		FlightView view = FindObjectOfType<FlightView> ();
		if (view != null) view.ResetFollower ();
		UiController ui = FindObjectOfType<UiController> ();
		if (ui != null && respawn) ui.ResetPlayer ();
	}
}
