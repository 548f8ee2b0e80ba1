using UnityEngine;

/// <summary>
/// The mission's tally, one per mission scene: the reward the mission sets, and the score and
/// kills the player earns.
/// </summary>
public class GameManager : MonoBehaviour {

	public int Reward;
	public int Score;
	public int Killed;

	/// <summary>
	/// Counts one kill of the player's, worth score.
	/// </summary>
	public void AddKill (int score) {
		Score += score;
		Killed++;
	}
}
