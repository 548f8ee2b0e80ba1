using System;
using UnityEngine;

/// <summary>
/// Hit points of an aircraft, building or airship. A hit lowers HP and runs OnHit; at zero OnDestroy
/// runs once and the object is destroyed. A kill by the player counts in the GameManager; the
/// player's own aircraft lost is told to the PlayerSpawner.
/// </summary>
public class DamageManager : MonoBehaviour {

	public float HP = 100;
	// HP at start unless set.
	public float HPmax;
	public int Score = 10;
	public float lastHitAt = -1000;
	public Action OnHit;
	public Action OnDestroy;

	bool dead;

	void Start () {
		if (HPmax <= 0)
			HPmax = HP;
	}

	public void ApplyDamage (float damage, GameObject attacker) {
		if (dead)
			return;
		if (HPmax <= 0)
			HPmax = HP;
		HP -= damage;
		lastHitAt = Time.time;
		if (OnHit != null)
			OnHit ();
		if (HP > 0)
			return;

		dead = true;
		PlayerController player = GetComponent<PlayerController> ();
		GameManager game = FindObjectOfType<GameManager> ();
		if (!player && game && ByPlayer (attacker))
			game.AddKill (Score);
		if (OnDestroy != null)
			OnDestroy ();
		PlayerSpawner spawner = FindObjectOfType<PlayerSpawner> ();
		if (player && spawner)
			spawner.PlayerDestroyed ();
		Destroy (gameObject);
	}

	/// <summary>
	/// The attacker, or the owner of the projectile that hit, is the player's aircraft or below it.
	/// </summary>
	static bool ByPlayer (GameObject attacker) {
		if (!attacker)
			return false;
		WeaponBase weapon = attacker.GetComponent<WeaponBase> ();
		if (weapon && weapon.Owner)
			attacker = weapon.Owner;
		for (Transform t = attacker.transform; t; t = t.parent)
			if (t.gameObject.tag == "Player")
				return true;
		return false;
	}
}
