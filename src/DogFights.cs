/*
 * Sets up the dogfight mission: it sets the reward, queues the opening radio lines with short
 * delays between them, and starts the music; Update does nothing.
 */
using UnityEngine;

public class DogFights : MonoBehaviour {

	UiController ui;

	// Use this for initialization
	void Start () {
		GameManager gm = FindObjectOfType<GameManager> ();
		gm.Reward = 1500;
		ui = FindObjectOfType<UiController> ();
		PlayerController player = FindObjectOfType<PlayerController> ();
		ui.AddMessageDelay (2f);
		ui.AddMessage ("base", "C&C", "Bandits at 12 o clock.",5);
		ui.AddMessageDelay (1f);
		ui.AddMessage ("ally", "Carl1", "Watch your back, and smoke em.",3);
		ui.AddMessageDelay (1f);
		ui.AddMessage ("ally", "Carl2", "After you, cap'n.",3);

		BgmManager.Play ("DogFights");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
