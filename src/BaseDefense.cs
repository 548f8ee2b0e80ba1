/*
 * Runs a city-defence mission as a chain of bomber waves. Start sets the reward, launches wave 0
 * and hooks the city's hit callback. Each spawned bomber reports back when it finishes its route
 * or is destroyed. A shared count of live bombers drives progress: checkWave advances only when
 * that count reaches zero, and startWave then spawns the next group, enables ground spawners and
 * queues radio messages. Once the fifth wave clears, index 5 shows the success panel.
 */
using UnityEngine;

public class BaseDefense : MonoBehaviour {

	public GameObject B1Prefab;
	public GameObject B2Prefab;

	/// <summary>
	/// Index of the current wave; only checkWave increments it, starting from the 0 launched in
	/// Start.
	/// </summary>
	int wave;
	/// <summary>
	/// Bombers of the current wave still alive or en route; spawnBomber raises it and each bomber's
	/// completion or destruction callback lowers it.
	/// </summary>
	int spawned;

	GameObject WP1;
	GameObject WP2;
	GameObject WP3;
	GameObject WP4;
	GameObject WP5;
	GameObject WP6;

	UiController ui;

	// Use this for initialization
	void Start () {
		BgmManager.Play ("BaseDefense");
		ui = FindObjectOfType<UiController> ();

		WP1 = GameObject.Find ("WP1");	
		WP2 = GameObject.Find ("WP2");
		WP3 = GameObject.Find ("WP3");
		WP4 = GameObject.Find ("WP4");
		WP5 = GameObject.Find ("WP5");
		WP6 = GameObject.Find ("WP6");

		GameManager gm = FindObjectOfType<GameManager> ();
		gm.Reward = 1500;

		startWave (0);
		// These locals are captured by the OnHit closure below, so each pair of messages fires at
		// most once, although the handler runs on every hit.
		bool annoyed1 = false;
		bool annoyed2 = false;
		bool annoyed3 = false;

		DamageManager cityDamage = GameObject.Find ("City").GetComponent<DamageManager> ();

		cityDamage.OnHit= () =>{

			// The thresholds are checked in order within one call, so a single hit that takes the
			// city from 0.8 to 0.1 of its maximum triggers all three message pairs at once.
			if(cityDamage.HP/cityDamage.HPmax<0.75f && !annoyed1){
				ui.AddMessage("base","City Mayor","We are taking heavy fire.",8);
				ui.AddMessage("base","C&C","*&#^$@! Use some other missile and shoot these *%$@# down!",8);
				annoyed1=true;
			}

			if(cityDamage.HP/cityDamage.HPmax<0.5f && !annoyed2){
				ui.AddMessage("base","City Admin","We are half way dead. Requesting immediate air support.",8);
				ui.AddMessage("base","C&C","Dazzler3 is enroute. ETA 2 mikes.",15);
				annoyed2=true;
			}

			if(cityDamage.HP/cityDamage.HPmax<0.2f && !annoyed3){
				ui.AddMessage("base","C&C","How hard can it #%*%ing be to shoot a few #$@*%ing bombers down.",8);
				ui.AddMessage("base","City Mayor","The city is collapsing.",8);
	
				annoyed3=true;
			}

		};
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Each index has its own if block, so an index above 5 does nothing. Index 5 spawns no
	/// bombers, so spawned stays at zero and no further wave starts.
	/// </summary>
	void startWave(int waveIndex = 0){
		if (waveIndex == 0) {
			ui.AddMessage ("ally", "Dazzler 1", "Bandits inbound, 30km 12 o'clock.", 6);
			ui.AddMessage ("ally", "Dazzler 2", "Alright, let's smoke 'em out.", 6);
			ui.AddMessage ("base", "C&C", "Protect the city centre at all costs!", 15);
			spawnBomber(B1Prefab,WP1,"carpet");
			spawnBomber(B2Prefab,WP2,"guided");
			activateSpawner("EnemySpawnerLakeside");


		}

		if (waveIndex == 1) {
			ui.AddCheckpoint();
			ui.AddMessage("base","C&C","The second wave of bombers is inbound.",5);
			ui.AddMessage ("ally", "Dazzler 1", "Bandits coming from the east.", 6);
			spawnBomber(B1Prefab,WP3,"guided");
			spawnBomber(B2Prefab,WP5,"carpet");
			activateSpawner("EnemySpawnerDeepLakeside");
			AdsManager.showInterstitialAd();
		}

		if (waveIndex == 2) {
			ui.AddCheckpoint();

			AdsManager.showInterstitialAd();
			ui.AddMessage("base","C&C","Third wave is a...",5);
			ui.AddMessage ("ally", "Dazzler 2", "It's a single bomber, coming from the north.", 6);
			ui.AddMessage ("ally", "Dazzler 1", "North remembers, eh?", 6);
			spawnBomber(B2Prefab,WP4,"carpet");
			activateSpawner("EnemySpawnerWest");
		}

		if (waveIndex == 3) {
			ui.AddCheckpoint();
			ui.AddMessage("base","C&C","Fourth wave inbound.",5);
			ui.AddMessage("base","C&C","Bombers coming from multiple directions",5);
			spawnBomber(B1Prefab,WP5,"carpet");
			spawnBomber(B1Prefab,WP6,"carpet");
		}

		if (waveIndex == 4) {
			ui.AddCheckpoint();
			ui.AddMessage("base","C&C","Final wave ahead.",5);
			spawnBomber(B2Prefab,WP5,"guided");
			activateSpawner("EnemySpawnerSouthLake");
		}

		if (waveIndex == 5) {
			ui.showSuccessPanel();
		}
	}

	/// <summary>
	/// Example: wave 0 spawns two bombers, so spawned is 2. The first loss leaves 1 and nothing
	/// happens; the second leaves 0, and wave 1 begins.
	/// </summary>
	void checkWave(){
		if (spawned == 0) {
			wave += 1;
			startWave (wave);
		}
	}

	/// <summary>
	/// The bomber's own AIController and FlightSystem are disabled, so the added waypoint follower
	/// moves it along the given path. attackType picks which follower event releases its weapons.
	/// </summary>
	void spawnBomber(GameObject bomber,GameObject waypoints, string attackType="carpet"){
		GameObject enemy = Instantiate(bomber);
		Waypoint101Follower follower = enemy.AddComponent<Waypoint101Follower> ();
		follower.waypoints = waypoints.GetComponent<Waypoint101>();

		AIController ai = enemy.GetComponent<AIController> ();
		ai.enabled = false;

		follower.OnComplete = (Waypoint101Follower _follower) => {
			Destroy(_follower.gameObject);
			spawned-=1;
			checkWave();
		};

		if (attackType == "carpet") {
			// Carpet bombers launch mk82s from OnMove, for every move event reported with a node
			// named CarpetStart or GuidedPoint, rather than once per node.
			follower.OnMove = (Waypoint101Follower _follower, int index, Waypoint101Node _node) => {
				if (_node != null) {

					if (_node.gameObject.name == "CarpetStart" || _node.gameObject.name == "GuidedPoint") {
						_follower.GetComponent<WeaponController> ().LaunchByName ("weapon_mk82");
					}
				}
			};
		} else if (attackType == "guided") {
			
			// Guided bombers use OnPoint instead and launch a moab when the reported node is
			// GuidedPoint.
			follower.OnPoint = (Waypoint101Follower _follower, int index, Waypoint101Node _node) => {

				if (_node != null && _node.gameObject.name == "GuidedPoint") {
					_follower.GetComponent<WeaponController> ().LaunchByName ("weapon_moab");
				}
			};
		}

 		FlightSystem flight = enemy.GetComponent<FlightSystem> ();
		flight.enabled = false;

		DamageManager damage = enemy.GetComponent<DamageManager> ();
		damage.OnDestroy = () => {
			spawned-=1;
			checkWave();
		};
			
		WeaponController weapon = enemy.GetComponent<WeaponController> ();

		if (weapon != null) {
			// Points the bomber's weapons at objects tagged Friend or Player; a bomber without a
			// WeaponController keeps its tags unchanged.
			weapon.TargetTag = new string[2];
			weapon.TargetTag [0] = "Friend";
			weapon.TargetTag [1] = "Player";
		}

		// The increment comes last, after all callbacks are wired, so a wave of two calls leaves
		// spawned at 2 before either bomber reports back.
		spawned = spawned + 1;
	}

	void activateSpawner(string name){
		GameObject spawner = GameObject.Find (name);
		spawner.GetComponent<NpcSpawner> ().enabled = true;
	}
}
