using UnityEngine;

/// <summary>
/// What a launcher hands each projectile: the aircraft that fired it, its target and the tags it
/// may harm. RigidbodyProjectile leaves the projectile's flight to its Rigidbody.
/// </summary>
public class WeaponBase : MonoBehaviour {

	public GameObject Owner;
	public GameObject Target;
	public string[] TargetTag;
	public bool RigidbodyProjectile;
}
