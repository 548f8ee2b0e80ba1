using UnityEngine;

/// <summary>
/// A projectile's warhead. Active() explodes it once: every enabled DamageManager within Radius
/// carrying one of its target tags takes Amount, Effect is spawned and the projectile is
/// destroyed. No target tags harm anything but the owner.
/// </summary>
public class Damage : MonoBehaviour {

	// Damage dealt; a member can't share the class's name.
	public float Amount = 20;
	public float Radius = 20;
	public GameObject Effect;

	bool exploded;

	public void Active () {
		if (exploded)
			return;
		exploded = true;

		WeaponBase weapon = GetComponent<WeaponBase> ();
		GameObject owner = weapon ? weapon.Owner : null;
		foreach (DamageManager target in FindObjectsOfType<DamageManager> ()) {
			if (!target.enabled || target.gameObject == owner || !Harms (weapon, target.gameObject))
				continue;
			if (Vector3.Distance (target.transform.position, transform.position) <= Radius)
				target.ApplyDamage (Amount, owner ? owner : gameObject);
		}
		if (Effect)
			Instantiate (Effect, transform.position, transform.rotation);
		Destroy (gameObject);
	}

	static bool Harms (WeaponBase weapon, GameObject target) {
		if (!weapon || weapon.TargetTag == null || weapon.TargetTag.Length == 0)
			return true;
		foreach (string tag in weapon.TargetTag)
			if (target.tag == tag || target.transform.root.gameObject.tag == tag)
				return true;
		return false;
	}
}
