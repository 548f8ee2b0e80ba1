/*
 * Bomb that dies after Lifetime seconds and is driven down and forward by checkSpeed each physics
 * step, or only faced along its velocity when RigidbodyProjectile is set. It fires Damage once
 * below a ground height found at Start.
 */
using UnityEngine;

public class MoverBomb : WeaponBase {

	public int Lifetime;

	public float Speed = 80;
	public float SpeedMax = 80;
	public float SpeedMult = 1f;

	float distanceToGround = 100;

	// Use this for initialization
	void Start () {
		Destroy(gameObject, Lifetime);
		checkSpeed();

		RaycastHit hit;
		if (Physics.Raycast(transform.position, GetComponent<Rigidbody>().velocity, out hit)) {
			// Stores the hit's world height, not a distance; without a hit it stays 100.
			distanceToGround = hit.point.y;
		}

	}

	void FixedUpdate () {

		checkSpeed();

		float altitude = transform.position.y - distanceToGround;
		if (altitude <= 0) {
			GetComponent<Damage>().Active();
		}

	}

	void checkSpeed() {
		if (!GetComponent<Rigidbody>())
			return;
		if (!RigidbodyProjectile) {
			// Move
			GetComponent<Rigidbody>().velocity = new Vector3(0, -Speed, 0) + transform.forward*Speed/2;
		}
		else {
			// Auto pitch
			if (GetComponent<Rigidbody>().velocity.normalized != Vector3.zero)
				transform.forward = GetComponent<Rigidbody>().velocity.normalized;
		}

		if (Speed < SpeedMax) {
			Speed += SpeedMult * Time.fixedDeltaTime;
		}
	}

}
