using UnityEngine;
using System;

/// <summary>
/// The player's aircraft: control mode, camera switching, the alarm and the nearest target for
/// the HUD indicator.
/// </summary>
public class PlayerController : MonoBehaviour {

	public bool alwaysCinematics;
	public bool canSwitchWeapons = true;
	public bool canCruise = true;
	public bool invertY;
	public GameObject FighterBody;
	public GameObject nearestTarget;
	public float nearestTargetAngle;
	public Action OnAxis;

	FlightView view;
	bool alarm;
	float alarmAt;

	public FlightSystem flight { get { return GetComponent<FlightSystem> (); } }

	public FlightView View {
		get {
			if (view == null) view = FindObjectOfType<FlightView> ();
			return view;
		}
	}

	void Awake () {
		invertY = EncryptedPrefs.GetInt ("invertY", 0) != 0;
		// The model is the first child.
		if (FighterBody != null) return;
		FighterBody = gameObject;
		foreach (Transform child in transform) {
			FighterBody = child.gameObject;
			break;
		}
	}

	public void setControls (string type) {
		flight.ControlType = type;
	}

	public void swapControls () {
		setControls (flight.ControlType == "cruise" ? "direct" : "cruise");
	}

	public void startAlarm () {
		alarm = true;
		alarmAt = Time.time;
		SfxManager.Play ("alarm");
	}

	public void stopAlarm () {
		alarm = false;
	}

	/// <summary>
	/// "aircraft" shows the chase camera, anything else the missile camera.
	/// </summary>
	public void switchCamera (string type) {
		bool aircraft = type == "aircraft";
		if (View != null && View.GetComponent<Camera> () != null)
			View.GetComponent<Camera> ().enabled = aircraft;
		MissileCamController missileCam = FindObjectOfType<MissileCamController> ();
		if (missileCam != null && missileCam.GetComponent<Camera> () != null)
			missileCam.GetComponent<Camera> ().enabled = !aircraft;
	}

	void Update () {
		// The alarm sound repeats every 1.5 seconds while on.
		if (alarm && Time.time > alarmAt + 1.5f) {
			alarmAt = Time.time;
			SfxManager.Play ("alarm");
		}

		WeaponController w = GetComponent<WeaponController> ();
		nearestTarget = w != null ? w.Nearest (float.MaxValue, false) : null;
		if (nearestTarget != null) {
			// Screen angle of the target around the view axis; 0 is straight up.
			Vector3 p = transform.InverseTransformPoint (nearestTarget.transform.position);
			nearestTargetAngle = Mathf.Atan2 (-p.x, p.y) * Mathf.Rad2Deg;
		}
	}
}
