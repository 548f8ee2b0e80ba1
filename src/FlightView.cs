/*
 * Places this camera each LateUpdate behind and above the aircraft tagged Player and aims it a
 * Distance ahead of the nose. A destroyed follower is looked up again, and each new one snaps the
 * camera into place instead of easing.
 */
using UnityEngine;

/// <summary>
/// Chase camera behind the aircraft tagged Player; focusAt turns it toward a screen point.
/// </summary>
public class FlightView : MonoBehaviour {

	public bool avoidCinematicShake;
	public float Distance = 30;
	public float Height = 8;
	public float FollowSpeed = 5;

	Transform follower;
	bool snap = true;
	bool focused;
	Vector2 focusPoint;

	void Start () {
		ResetFollower ();
	}

	public void ResetFollower () {
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		follower = player != null ? player.transform : null;
		snap = true;
	}

	/// <summary>
	/// x and y are screen fractions, (0.5, 0.5) being the centre.
	/// </summary>
	public void focusAt (float x, float y) {
		focused = true;
		focusPoint = new Vector2 (x, y);
	}

	public void endFocus () {
		focused = false;
	}

	void LateUpdate () {
		if (!follower) ResetFollower ();
		if (!follower) return;
		Vector3 goal = follower.position - follower.forward * Distance + follower.up * Height;
		// Easing closes deltaTime*FollowSpeed of the gap per frame: at 60 fps and speed 5, about
		// 8%.
		transform.position = snap ? goal : Vector3.Lerp (transform.position, goal, Time.deltaTime * FollowSpeed);
		snap = false;
		Vector3 look = follower.position + follower.forward * Distance;
		if (focused)
			look += follower.right * (focusPoint.x - 0.5f) * Distance + follower.up * (focusPoint.y - 0.5f) * Distance;
		FlightSystem flight = follower.GetComponent<FlightSystem> ();
		if (!avoidCinematicShake && flight != null && flight.throttle)
			look += Random.onUnitSphere * 0.2f;
		transform.LookAt (look);
	}
}
