using UnityEngine;

/// <summary>
/// Guided missile: turns toward Target at Damping per second and flies at Speed, speeding up by
/// SpeedMult per second to SpeedMax. Passing within HitDistance of the target sets off its Damage.
/// It has missed once it passes the target, loses it or is decoyed by a flare; it is destroyed
/// after Lifetime seconds.
/// </summary>
public class MoverMissile : WeaponBase {

	public float Speed = 80;
	public float SpeedMax = 80;
	public float SpeedMult = 1;
	public float Damping = 3;
	public float Lifetime = 10;
	public float HitDistance = 10;
	public bool missed;

	float closest = Mathf.Infinity;

	void Start () {
		Destroy (gameObject, Lifetime);
	}

	void FixedUpdate () {
		float step = Time.fixedDeltaTime;
		if (Speed < SpeedMax)
			Speed = Mathf.Min (Speed + SpeedMult * step, SpeedMax);

		if (Target) {
			Vector3 to = Target.transform.position - transform.position;
			float distance = to.magnitude;
			if (distance > 0)
				transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (to), step * Damping);
			if (!missed) {
				// Closest approach along this step's path.
				float along = Mathf.Clamp (Vector3.Dot (to, transform.forward), 0, Speed * step);
				if ((to - transform.forward * along).magnitude <= HitDistance) {
					transform.position += transform.forward * along;
					Damage warhead = GetComponent<Damage> ();
					if (warhead)
						warhead.Active ();
					else
						Destroy (gameObject);
					return;
				}
				// Once close, a growing distance means it went past.
				if (closest < HitDistance * 5 && distance > closest + HitDistance)
					missed = true;
				closest = Mathf.Min (closest, distance);
			}
		} else {
			missed = true;
		}

		Rigidbody body = GetComponent<Rigidbody> ();
		if (body)
			body.velocity = transform.forward * Speed;
		else
			transform.position += transform.forward * Speed * step;
	}

	/// <summary>
	/// A flare takes the missile away from its target.
	/// </summary>
	public void Decoy (GameObject flare) {
		Target = flare;
		missed = true;
	}
}
