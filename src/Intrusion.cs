/*
 * Scripts the tutorial mission as a stage machine held in the cinematicsStage string. A camera
 * fly-by plays while the player and the first enemy ride waypoint paths. After that, callbacks on
 * the camera follower, weapons, damage, counter-maneuver and axis input each move the stage on,
 * but only when it holds the value they check. Stages run waitingForFire,
 * waitingForFirstEnemyDestruction, counterManeuvering, then the second fire. The first fighter's
 * destruction sets tutorialStart, which leads through the horizontal and vertical stick checks to
 * missionStart, and missionStart turns on the enemy and friendly spawners. setCinematicsStage
 * stamps the time of each change, and the timed waits use that stamp.
 */
using UnityEngine;

public class Intrusion : MonoBehaviour
{

	GameObject fighter;
	GameManager manager;
	float startedAt;
	/// <summary>
	/// Set after the first Update calls Init, so setup runs once, on the first frame, rather than
	/// in Start.
	/// </summary>
	bool started;
	/// <summary>
	/// Time the current stage was entered; the 1, 6 and 12 second waits compare Time.time against
	/// it.
	/// </summary>
	float stageTriggeredAt;
	float delay=1;
	UiController ui;
	PlayerController player;
	GameObject container;
	Waypoint101Follower playerFollower;
	GameObject firstFighter;
	FlightSystem firstFlight;
	Waypoint101Follower firstEnemyFollower;

	GameObject secondFighter;
	FlightSystem secondFlight;
	Waypoint101Follower secondEnemyFollower;
	Camera zoomCamera;
	Waypoint101Follower zoomCameraFollower;

	GameObject spawnerEnemy;
	GameObject spawnerFriend;

	FollowingEnvironment microRain;

	bool finalWords;

	/// <summary>
	/// Callbacks compare against literal stage names, so a stage advances only from the exact
	/// string its handler checks.
	/// </summary>
	string cinematicsStage = "initial";

	// Use this for initialization
	void Start ()
	{
		BgmManager.Play ("Intrusion");
	}

	void Init ()
	{
		// Resets time to normal speed before the cinematic starts.
		Time.timeScale = 1;
		ui = FindObjectOfType<UiController> ();
		startedAt = Time.time;
		ui.lightText ();
		GameManager gm = FindObjectOfType<GameManager> ();

		gm.Reward = 1000;

		player = FindObjectOfType<PlayerController> ();
		container=GameObject.Find ("PlayerContainer");
		player.alwaysCinematics=true;
		player.canSwitchWeapons=false;

		FlightSystem playerFlight = player.GetComponent<FlightSystem> ();
		WeaponController weapon = player.GetComponent<WeaponController> ();
		weapon.SwitchByName ("weapon_iris");

		spawnerEnemy = GameObject.Find ("SpawnerEnemy");
		// Both spawners stay inactive until the missionStart step reactivates them.
		spawnerEnemy.SetActive (false);
		spawnerFriend = GameObject.Find ("SpawnerFriend");
		spawnerFriend.SetActive(false);

		player.View.avoidCinematicShake=true;

		ui.gameObject.SetActive (false);

		microRain = GameObject.Find ("MicroRain").GetComponent<FollowingEnvironment> ();
		microRain.enabled = false;
		microRain.gameObject.SetActive (false);

		// The player is parented under PlayerContainer at its local origin, with controls
		// disabled. The waypoint follower goes on the container, so the path moves the container
		// rather than the aircraft.
		if (player != null && player.gameObject.activeSelf) {
			player.flight.disableControls ();
			player.flight.stagnantize ();
			player.flight.usesFlares = false;
			player.flight.usesDogFight = false;
			player.flight.usesCounterManeuver = false;

			if (container) {
				player.gameObject.transform.parent = container.transform;
				player.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
				player.gameObject.transform.localRotation = Quaternion.identity;
			}
			

			playerFollower = container.gameObject.AddComponent<Waypoint101Follower> ();
			Waypoint101 playerWaypoints = GameObject.Find ("PlayerPath").GetComponent<Waypoint101> ();
			playerFollower.switchWaypoints (playerWaypoints);
		}			

		firstFighter = GameObject.Find ("FirstFighter");
		firstFlight = firstFighter.GetComponent<FlightSystem> ();
		secondFighter = GameObject.Find ("SecondFighter");
		secondFlight = secondFighter.GetComponent<FlightSystem> ();
		firstFlight.disableControls ();
		firstFlight.stagnantize ();
		// The first enemy copies the player's current speed and gets 40 HP before the scripted
		// shot.
		firstFlight.Speed = playerFlight.Speed;
		firstFlight.throttleScale = 1;
		DamageManager firstDamage = firstFighter.GetComponent<DamageManager> ();
		firstDamage.HP = 40;
		Waypoint101 firstWaypoints = GameObject.Find ("FirstEnemyPath").GetComponent<Waypoint101> ();
		firstEnemyFollower = firstFighter.gameObject.AddComponent<Waypoint101Follower> ();
		firstEnemyFollower.switchWaypoints (firstWaypoints);

		TrailRenderer[] firstTrails = firstFighter.GetComponentsInChildren<TrailRenderer> ();
		foreach (TrailRenderer trail in firstTrails) {
			trail.enabled = false;
		}

		NpcSpawner micro = GameObject.Find ("SpawnerEnemy2").GetComponent<NpcSpawner> ();
		// The MicroRain effect stays off until SpawnerEnemy2 reports activation.
		micro.OnActivated = () => {
			this.microRain.enabled = true;
			microRain.gameObject.SetActive (true);
		};

		zoomCamera = GameObject.Find ("ZoomCamera").GetComponent<Camera> ();
		zoomCameraFollower = zoomCamera.GetComponent<Waypoint101Follower> ();

		SwitchCam (player.View.GetComponent<Camera> ());
		// The second call ends with the zoom camera and its audio listener enabled, so the opening
		// is seen from it.
		SwitchCam (zoomCamera);

		zoomCameraFollower.OnMove = (Waypoint101Follower _follower, int _index, Waypoint101Node _node) => {

			if (_node.gameObject.name == "ZoomFOV") {
				// The lerp runs once per move event. At 60 frames per second the factor is about
				// 0.1, so a field of view of 60 narrows to about 55 on that call and keeps
				// approaching 10.
				zoomCamera.fieldOfView = Mathf.Lerp(zoomCamera.fieldOfView,10,Time.deltaTime*6);
			}

			if (_node.gameObject.name == "ZoomOutFOV") {
				zoomCamera.fieldOfView =  Mathf.Lerp(zoomCamera.fieldOfView,60,Time.deltaTime*5);
			}

		};

		// Switching onto the ZoomCameraPathZoom path resets the field of view to 60 before the
		// zoom.
		zoomCameraFollower.OnSwitch = (Waypoint101Follower _follower, Waypoint101 _waypoints) => {
			if (_waypoints.gameObject.name == "ZoomCameraPathZoom") {
				zoomCamera.fieldOfView = 60;
			}
		};

		playerFollower.OnMove = (Waypoint101Follower _follower, int _index, Waypoint101Node _node) => {

			if (_node.gameObject.name == "Flaring") {
			}
		};

		// Only the end of the ZoomCameraPathAway path hands control back. The player camera
		// returns, both scripted paths stop, the first enemy flies again, and the current weapon
		// locks onto it while the UI highlights fire.
		zoomCameraFollower.OnComplete = (Waypoint101Follower _follower) => {

			if (_follower.waypoints.gameObject.name == "ZoomCameraPathAway") {

				Time.timeScale = 1;
				SwitchCam (player.View.GetComponent<Camera> ());

				playerFollower.enabled = false;

				playerFlight.stablize ();
				player.flight.enableControls ();

				firstEnemyFollower.enabled = false;

				firstFlight.disableControls ();
				firstFlight.destagnantize ();
				firstFlight.enabled = true;

				ui.ClearMessages ();
				ui.AddMessage ("base", "C&C", "Hit the missile trigger icon on the bottom right", 3);
				ui.gameObject.SetActive (true);
				player.GetComponent<WeaponController> ().GetCurrentWeapon ().target = firstFighter;
				ui.focusAt ("fire");
				setCinematicsStage ("waitingForFire");
			}

		};


		WeaponController weapons = player.GetComponent<WeaponController> ();

		// Any weapon except the minigun counts as the requested shot. Each fire stage moves on and
		// disables player controls again; the second stage also releases the second fighter with
		// follow and autopilot off.
		weapons.OnBeforeShoot = (WeaponLauncher launcher) => {
			if (cinematicsStage == "waitingForFire" && launcher.gameObject.name != "weapon_minigun") {
				setCinematicsStage ("waitingForFirstEnemyDestruction");
				ui.endFocus ();
				player.flight.disableControls ();
				player.flight.enabled = true;
			}

			if (cinematicsStage == "waitingForSecondFire" && launcher.gameObject.name != "weapon_minigun") {
				setCinematicsStage ("waitingForSecondEnemyDestruction");
				ui.endFocus ();
				player.flight.disableControls ();
				player.flight.enabled = true;

				secondFlight.disableControls();
				secondFlight.FollowTarget=false;
				secondFlight.AutoPilot=false;
				secondFlight.enabled=true;
				secondFlight.destagnantize();
			}
		};

		// Destroying the first fighter sets tutorialStart from any stage. It restores controls,
		// colliders and weapon switching, and switches to direct controls.
		firstDamage.OnDestroy = () => {
			setCinematicsStage("tutorialStart");
			ui.enabled=true;
			ui.endFocus();
			playerFlight.destablize ();
			player.flight.enableControls();
			player.flight.enableColliders ();
			player.alwaysCinematics=false;
			player.canSwitchWeapons=true;
			player.View.avoidCinematicShake=false;
			player.setControls("direct");
			ui.AddMessage ("base", "C&C", "Awesome!", 5);
			ui.AddMessage ("base", "C&C", "Alright Elixir1, time for some controls check.", 3);
		};

		DamageManager playerDamage = player.GetComponent<DamageManager> ();

		// Only a hit taken while waiting for the first enemy to die opens the counter-maneuver
		// lesson.
		playerDamage.OnHit = () => {

			if (cinematicsStage == "waitingForFirstEnemyDestruction") {
				ui.ClearMessages();
				ui.AddMessage("base","C&C","Engage countermaneuvers by clicking on this COUNTER button",3);
				ui.gameObject.SetActive(true);
				player.flight.usesCounterManeuver=true;
				setCinematicsStage("counterManeuvering");
				ui.focusAt("centerIcon");
			}
		};

		player.flight.OnCounterManeuver = () => {

			if (cinematicsStage == "counterManeuvering") {
				ui.endFocus();
				// Turns the second fighter to the player's heading when the maneuver starts.
				secondFighter.transform.rotation = player.gameObject.transform.rotation;
			} 
		};

		// When the maneuver ends, the second fighter is frozen and becomes the weapon's target for
		// the second fire prompt.
		player.flight.OnCounterManeuverEnd = () => {
	
			if (cinematicsStage == "counterManeuvering") {

				ui.ClearMessages ();
				ui.AddMessage ("base", "C&C", "Fire away the missile!", 3);

				secondFlight.disableControls ();
				secondFlight.stagnantize ();
			
				player.GetComponent<WeaponController>().GetCurrentWeapon().target = secondFighter;

				ui.focusAt("fire");
				setCinematicsStage("waitingForSecondFire");
			}
		};

		player.OnAxis = () => {
			// Each axis step needs 6 seconds in its stage. Because setCinematicsStage stamps the
			// new time, the vertical check below cannot pass in the same call that completed the
			// horizontal one.
			if(cinematicsStage == "waitingForHorizontalMove" && Time.time > stageTriggeredAt+6){
				ui.activateLeftThumb("Y");
				setCinematicsStage("waitingForVerticalMove");
				ui.ClearMessages();
				ui.AddMessage("base","C&C","Now move it vertically",999);
			}

			if(cinematicsStage == "waitingForVerticalMove" && Time.time > stageTriggeredAt+6){
				ui.showInvertYAxisPanel();
				setCinematicsStage("missionStart");
				ui.ClearMessages();
				ui.AddMessage("base","C&C","Everything seems normal. Go frag some bandits!",7);
				ui.dectivateLeftThumb();
				player.flight.usesFlares = true;
				player.flight.usesDogFight = true;
				player.flight.usesCounterManeuver = true;
				weapon = player.GetComponent<WeaponController>();
				weapon.SwitchByName ("weapon_meteor");

				GameObject centerOfBattle = GameObject.Find("CenterOfBattle");
				centerOfBattle.transform.position = player.transform.position;

				// Example: a player at (0, 500, 0) facing +z puts the spawner at (0, 600, 3000).
				// The offset's y is replaced with 100, so the spawner sits 100 above the player,
				// and a pitched heading shortens the horizontal distance.
				Vector3 forward3000 = player.transform.forward*3000;
				forward3000.y=100;
				spawnerEnemy.transform.position = player.transform.position+forward3000;
				spawnerEnemy.SetActive(true);
				spawnerFriend.SetActive(true);
			}
		};

			
	}

	/// <summary>
	/// Every stage change goes through here, so stageTriggeredAt always matches the current stage.
	/// </summary>
	void setCinematicsStage(string stage){
		cinematicsStage = stage;
		stageTriggeredAt = Time.time;
		Debug.Log (stage);
	}

	// Update is called once per frame
	void Update () {

		if (!started) {

			Init ();
			started = true;

		}

		// The horizontal stick lesson begins one second after tutorialStart.
		if(cinematicsStage == "tutorialStart" && Time.time>stageTriggeredAt+1){
			ui.activateLeftThumb("X");
			setCinematicsStage("waitingForHorizontalMove");
			ui.AddMessage("base","C&C","Move your left thumb on the left side of screen",999);
		}

		// finalWords stops these two ally lines from being queued again on later frames.
		if (cinematicsStage == "missionStart" && Time.time>stageTriggeredAt+12 && !finalWords) {
			ui.AddMessage ("ally", "Dazzler1", "I'll be your support for this mission.", 5);
			ui.AddMessage ("ally", "Dazzler1", "Keep an eye on the radar and chase 'em down.", 20);
			finalWords=true;
		}

	}

	/// <summary>
	/// Disables the current main camera and its listener, if present, then enables the given camera
	/// and its listener; the new camera must carry an AudioListener.
	/// </summary>
	void SwitchCam (Camera newCam)
	{
		if (Camera.main != null) {
			AudioListener  aListener = Camera.main.GetComponent<AudioListener> ();
			if (aListener != null)
				aListener.enabled = false;

			Camera.main.enabled = false;
		}

		newCam.enabled = true;
		newCam.GetComponent<AudioListener> ().enabled = true;
	}
}
