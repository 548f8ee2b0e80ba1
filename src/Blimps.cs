/*
 * Ends the blimp mission once every Boss-tagged object is destroyed. Start hooks each object's
 * destroy callback to decrement a shared count. checkCompleted reacts to that count: it sends
 * messages, enables reinforcements at one left, and shows the success panel at zero.
 */
using UnityEngine;

public class Blimps : MonoBehaviour {

	UiController ui;

	int totalAirships;
	int airshipsLeft;

	// Use this for initialization
	void Start () {
		ui = FindObjectOfType<UiController> ();
		BgmManager.Play ("Blimps");
		GameManager gm = FindObjectOfType<GameManager> ();
		gm.Reward = 3500;
	
		GameObject[] airships = GameObject.FindGameObjectsWithTag ("Boss");
		totalAirships = airships.Length;
		airshipsLeft = totalAirships;

		foreach (GameObject airship in airships) {

			DamageManager damage = airship.GetComponent<DamageManager> ();
			damage.OnDestroy = () => {
				airshipsLeft=airshipsLeft-1;
				checkCompleted();
			};
		}

		ui.AddMessage("base","C&C","Bogeys at 12'o clock.",8);
		ui.AddMessage("ally","Kaizer1","These are some tough #*$@ing blimps!",7);
		ui.AddMessage("base","C&C","Kaizer1's shiny new F-22A will be your diversion.",10);
		ui.AddMessage("base","C&C","Plan everything carefully. Good luck!",6);
	}

	void checkCompleted(){
		Debug.Log (airshipsLeft);
		if(airshipsLeft==0){
			ui.showSuccessPanel();
		}

		// The checks are independent. With two airships, the first kill matches both this case and
		// the one-left case. With a single airship, its kill shows success and this message
		// together.
		if(airshipsLeft == totalAirships-1){
			ui.AddMessage("base","C&C","Alright! That's how it's done.",3);
		}

		if(airshipsLeft == 1){
			ui.AddMessage("base","C&C","Just one more left.",5);
			NpcSpawner spawner = GameObject.Find("EnemyReinforcements").GetComponent<NpcSpawner>();
			spawner.enabled=true;
			ui.AddMessage("base","Kaizer1","Incoming enemy reinforcements from south.",4);
		}

	}
	// Update is called once per frame
	void Update () {
	
	}
}
