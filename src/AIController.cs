using UnityEngine;

/// <summary>
/// Flies its aircraft at the nearest object carrying its weapons' target tags and shoots it:
/// missiles when it is close and ahead, the minigun when very close.
/// </summary>
public class AIController : MonoBehaviour {

	public float MissileRange = 1500;
	public float MinigunRange = 400;

	FlightSystem flight;
	WeaponController weapons;
	GameObject target;
	float targetAt = -1000;

	void Start () {
		flight = GetComponent<FlightSystem> ();
		weapons = GetComponent<WeaponController> ();
	}

	void Update () {
		if (flight == null || weapons == null || !flight.enabled || !flight.AutoPilot) return;

		// Looks for the nearest target once a second, or at once when it is gone.
		if (!target || Time.time > targetAt + 1) {
			targetAt = Time.time;
			target = weapons.Nearest (float.MaxValue, false);
		}
		if (!target) return;

		if (flight.FollowTarget) flight.SteerTo (target.transform.position);

		Vector3 p = transform.InverseTransformPoint (target.transform.position);
		float distance = Vector3.Distance (target.transform.position, transform.position);
		// Ahead: within about 30 degrees of the nose.
		if (p.z < distance * 0.85f) return;
		if (distance < MissileRange) {
			WeaponLauncher launcher = weapons.GetCurrentWeapon ();
			if (launcher != null) {
				launcher.target = target;
				weapons.LaunchWeapon ();
			}
		}
		if (distance < MinigunRange) weapons.LaunchMinigun ();
	}
}
