/*
 * Runs the carrier mission in three phases. Destroying the carrier stops the enemy spawners and
 * launches an enemy missile pointed straight up. Destroying that missile swaps the player for a
 * controllable missile at the same position and rotation. Flying it to a height of 25000 restores
 * the original player, brightens the ambient light and shows success after four seconds. Update
 * polls the missileControl and missileBlast flags that these callbacks set.
 */
using UnityEngine;

public class Unmanned : MonoBehaviour {

	AircraftCarrier carrier;
	DamageManager carrierDamage;
	UiController ui;

	public GameObject RaftaarEnemy;
	public GameObject RaftaarPlayer;

	bool missileControl;
	GameObject missile;

	bool missileBlast;
	float missileBlastAt;

	GameObject originalPlayer;
	GameObject newPlayer;

	// Use this for initialization
	void Start () {
		carrier = FindObjectOfType<AircraftCarrier> ();
		carrierDamage = carrier.GetComponent<DamageManager> ();
		ui = FindObjectOfType<UiController> ();
		GameManager gm = FindObjectOfType<GameManager> ();
		gm.Reward = 4000;
		BgmManager.Play ("Unmanned");

		ui.AddMessageDelay(1f);
		ui.AddMessage("base","C&C","Holiday season folks!",5);
		ui.AddMessageDelay(1f);
		ui.AddMessage("base","C&C","Neutralize the enemy aircraft carrier",5);
		ui.AddMessageDelay(1f);
		ui.AddMessage("ally","Dazzler1","And shoot down the incoming bandits.",5);

		carrierDamage.OnDestroy = () => {
			carrierSequence();
		};
	}
	
	// Update is called once per frame
	void Update () {

		if (missileControl) {

			// Clearing missileControl and missile here stops later frames from reading the
			// deactivated missile. The view and UI are reset again so they follow the restored
			// player.
			if(missile.transform.position.y>=25000){
				missileControl=false;
				missile=null;
				missileBlast=true;
				missileBlastAt=Time.time;
				newPlayer.SetActive (false);
				originalPlayer.SetActive (true);
				FlightView view = FindObjectOfType<FlightView>();
				view.ResetFollower();
				ui.ResetPlayer();
			}
		}

		if (missileBlast) {
			// Each frame moves ambient intensity 0.4 times deltaTime of the way toward 80; at 60
			// frames per second that is about 0.7 percent per frame.
			RenderSettings.ambientIntensity = Mathf.Lerp (RenderSettings.ambientIntensity, 80, Time.deltaTime * 0.4f);

			if(Time.time> missileBlastAt+4){
				ui.showSuccessPanel();
			}
		}
	}

	void carrierSequence(){
		Time.timeScale = 1;
		GameObject.Find ("EnemySpawners").SetActive (false);

		ui.ClearMessages ();

		ui.AddMessage("ally","Dazzler2","Take that! Good work guys.",5);
		ui.AddMessageDelay(3f);
		ui.AddMessage("base","C&C","Some missile has taken off from the carrier.",5);
		ui.AddMessage("base","C&C","Shoot it down!.",5);
		ui.AddMessageDelay(3f);
		ui.AddMessage("ally","Dazzler1","It's an armed missile.",5);
		ui.AddMessage("ally","Dazzler2","Nuclear!",5);

		GameObject raftaar = Instantiate (RaftaarEnemy, carrier.transform.position, carrier.transform.rotation);

	
		// Looking at a point 100 above itself points the missile's forward axis straight up,
		// whatever the carrier's rotation.
		raftaar.transform.LookAt (raftaar.transform.position + new Vector3 (0, 100, 0));
		raftaar.GetComponent<DamageManager> ().OnDestroy = () => {
			// The enemy missile's collider is disabled, and the playable missile is spawned where
			// it was.
			raftaar.GetComponent<Collider>().enabled=false;
			originalPlayer = FindObjectOfType<PlayerController>().gameObject;
			originalPlayer.gameObject.SetActive(false);
		
			newPlayer = Instantiate (RaftaarPlayer, raftaar.transform.position, raftaar.transform.rotation);
	

			FlightView view = FindObjectOfType<FlightView>();
			view.ResetFollower();
			ui.ResetPlayer();

			ui.ClearMessages ();
			ui.AddMessage ("base", "C&C", "Amazing work!",5);
			ui.AddMessage ("base", "C&C", "Intel has taken control of the missile.", 5);
			ui.AddMessageDelay (3f);
			ui.AddMessage ("base", "C&C", "Safely take it up to 40,000 ft.", 20);
			ui.AddMessageDelay (1f);
			ui.AddMessage ("ally", "Dazzler2", "Good luck.",5);

			missileControl=true;
			missile=newPlayer;

		};


	}
}
