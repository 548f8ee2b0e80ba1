using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Mission checkpoints. Pin() counts a checkpoint of the active mission under
/// "checkpoint:&lt;scene&gt;". No mission script can resume from a checkpoint, so Revert() goes back
/// to the mission's start: the active scene is loaded again.
/// </summary>
public static class CheckpointSystem {

	public static void Pin () {
		string key = "checkpoint:" + SceneManager.GetActiveScene ().name;
		PlayerPrefs.SetInt (key, PlayerPrefs.GetInt (key, 0) + 1);
	}

	public static void Revert () {
		Time.timeScale = 1;
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}
}
