/*
 * Moves the aircraft along its nose every physics step at a speed that eases toward a target set
 * by Speed, throttle and cruise mode, and turns it as the ControlType string says: "direct",
 * "cruise", "maneuver" or "dogFight". Each frame, Update scans the scene for missiles homing on
 * it, ends timed counter maneuvers and steers toward a live dog-fight target. The controls,
 * stagnant and stable flags are set from outside and gate input, turning and movement.
 */
using UnityEngine;
using System;

/// <summary>
/// Flies an aircraft forward at its current speed and turns it by the axis input; also tracks the
/// threats the HUD offers (flares, counter maneuver, dog fight). Holds the catalogue data.
/// A stagnant aircraft holds still until destagnantized or given its controls back.
/// </summary>
public class FlightSystem : MonoBehaviour {

	public string ID;
	public string Name;
	public string Description;
	public string Class = "fighter";
	public int Order;
	public int Credits;
	public float Size = 1;
	public bool Selectable = true;
	public bool Classified;

	public float Speed = 100;
	public float throttleScale = 1.5f;
	public float cruiseScale = 1.3f;
	public float PitchRate = 60;
	public float RollRate = 120;
	public float YawRate = 40;
	public float TurnRate = 1.5f;
	public bool throttle;
	public string ControlType = "direct";
	public bool FollowTarget = true;
	public bool AutoPilot = true;
	public bool isFiringMinigun;

	public bool usesFlares = true;
	public bool usesCounterManeuver = true;
	public bool usesDogFight = true;
	public float flaresAvailableAt = -1000;
	public bool dogFightAvailable;
	public GameObject dogFightOption;
	public Action OnCounterManeuver;
	public Action OnCounterManeuverEnd;

	/// <summary>
	/// Actual speed, which FixedUpdate eases toward the target each step; Start seeds it with
	/// Speed.
	/// </summary>
	float speed;
	Vector2 axis;
	Vector2 maneuverAxis;
	bool controls = true;
	bool stagnant;
	bool stable;
	bool hadFlares;
	/// <summary>
	/// Mode restored when a maneuver ends. It is not overwritten while already maneuvering, so a
	/// repeated maneuver still returns to the mode before the first one.
	/// </summary>
	string previousType = "direct";
	float maneuverEnd;
	GameObject dogFightTarget;

	public WeaponController WeaponControl { get { return GetComponent<WeaponController> (); } }

	void Start () {
		speed = Speed;
	}

	public void toggleThrottle () {
		throttle = !throttle;
	}

	public void AxisControl (Vector2 direction) {
		// Input is zeroed while controls are off. disableControls also clears the stored axis, so
		// the last held input stops turning the aircraft.
		axis = controls ? direction : new Vector2 ();
	}

	public void disableControls () { controls = false; axis = new Vector2 (); }
	public void enableControls () { controls = true; stagnant = false; }
	public void stagnantize () { stagnant = true; }
	public void destagnantize () { stagnant = false; }
	public void stablize () { stable = true; }
	public void destablize () { stable = false; }

	public void enableColliders () {
		foreach (Collider c in GetComponentsInChildren<Collider> (true))
			c.enabled = true;
	}

	public void disableAudio () {
		foreach (AudioSource a in GetComponentsInChildren<AudioSource> (true))
			a.enabled = false;
	}

	/// <summary>
	/// Enemy missiles still homing on this aircraft.
	/// </summary>
	bool homedOn (Action<MoverMissile> each) {
		// Scans all MoverMissile objects on every call. A missile counts when it targets this
		// object, has not missed and was not fired by it.
		bool any = false;
		foreach (MoverMissile m in FindObjectsOfType<MoverMissile> ()) {
			if (m.Target == gameObject && !m.missed && m.Owner != gameObject) {
				any = true;
				if (each != null) each (m);
			}
		}
		return any;
	}

	public bool flaresAvailable { get { return homedOn (null); } }

	/// <summary>
	/// Under attack: a missile homes on it or it was hit in the last 3 seconds.
	/// </summary>
	public bool counterAvailable {
		get {
			DamageManager d = GetComponent<DamageManager> ();
			// A hit at time 10 keeps this true until time 13; without a DamageManager, only homing
			// missiles count.
			return (d != null && Time.time < d.lastHitAt + 3) || homedOn (null);
		}
	}

	public void throwFlare () {
		// Without GameResources or its Flare, no flare is made and Decoy receives null. A flare
		// that is made is removed after 5 seconds.
		if (!flaresAvailable) return;
		GameResources res = FindObjectOfType<GameResources> ();
		GameObject flare = null;
		if (res != null && res.Flare != null) {
			flare = Instantiate (res.Flare, transform.position, transform.rotation);
			flare.SetActive (true);
			Destroy (flare, 5);
		}
		homedOn ((MoverMissile m) => m.Decoy (flare));
	}

	public void randomCounterManeuver (GameObject x) {
		if (ControlType != "maneuver") previousType = ControlType;
		ControlType = "maneuver";
		maneuverEnd = Time.time + 3;
		// x is a full turn input of -1 or 1 and y is a random pitch input. FixedUpdate uses this
		// axis instead of the player's for 3 seconds.
		maneuverAxis = new Vector2 (UnityEngine.Random.value < 0.5f ? -1 : 1, UnityEngine.Random.Range (-1f, 1f));
		if (OnCounterManeuver != null) OnCounterManeuver ();
	}

	public void dogFight (GameObject option) {
		if (!option) return;
		dogFightTarget = option;
		ControlType = "dogFight";
	}

	/// <summary>
	/// Turns the nose toward a point (AI and dog fights); nothing while controls are disabled.
	/// </summary>
	public void SteerTo (Vector3 point) {
		if (!controls || stagnant) return;
		// Each frame covers the fraction TurnRate × frame time of the remaining angle, so turns
		// slow near the point: 1.5 at 60 frames a second covers 2.5 percent per frame.
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (point - transform.position), Time.deltaTime * TurnRate);
	}

	void Update () {
		bool flares = flaresAvailable;
		// Stamped on the frame where availability turns from false to true, and kept while
		// missiles stay homing.
		if (flares && !hadFlares) flaresAvailableAt = Time.time;
		hadFlares = flares;

		if (ControlType == "maneuver" && Time.time >= maneuverEnd) {
			ControlType = previousType;
			if (OnCounterManeuverEnd != null) OnCounterManeuverEnd ();
		}
		if (ControlType == "dogFight") {
			// A lost target falls back to direct, not to the mode used before the dog fight.
			if (dogFightTarget) SteerTo (dogFightTarget.transform.position);
			else ControlType = "direct";
		}

		// The nearest enemy less than 1500 units ahead.
		WeaponController w = WeaponControl;
		dogFightOption = usesDogFight && w != null ? w.Nearest (1500, true) : null;
		dogFightAvailable = dogFightOption != null;
	}

	void FixedUpdate () {
		float dt = Time.fixedDeltaTime;
		// Speed 100 with throttle and cruise gives a target of 100 × 1.5 × 1.3 = 195. Each step
		// closes the fraction dt of the gap, 2 percent at a 0.02 step.
		float target = Speed * (throttle ? throttleScale : 1) * (ControlType == "cruise" ? cruiseScale : 1);
		speed = Mathf.Lerp (speed, target, dt);
		if (stagnant) return;

		Vector2 a = ControlType == "maneuver" ? maneuverAxis : axis;
		Vector3 e = transform.rotation.eulerAngles;
		if (stable) {
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (0, e.y, 0), dt * 2);
		} else if (ControlType == "cruise") {
			// Yaw about the world up, the wings kept level.
			transform.rotation = Quaternion.Euler (0, a.x * YawRate * 1.5f * dt, 0) * transform.rotation * Quaternion.Euler (-a.y * PitchRate * dt, 0, 0);
			// Euler angles are re-read after the turn so the roll can ease toward a bank of -30 ×
			// the yaw input, for example -30 degrees for an input of 1.
			e = transform.rotation.eulerAngles;
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (e.x, e.y, -a.x * 30), dt * 2);
		} else if (ControlType != "dogFight") {
			// Direct and maneuver modes rotate in local axes all at once; dogFight turns only
			// through SteerTo in Update.
			transform.rotation = transform.rotation * Quaternion.Euler (-a.y * PitchRate * dt, a.x * YawRate * dt, -a.x * RollRate * dt);
		}
		// Movement continues while stable or dog fighting.
		transform.position += transform.forward * speed * dt;
	}
}
