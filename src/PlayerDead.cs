using UnityEngine;

/// <summary>
/// Aircraft prefab component; only the aircraft preview switches it off.
/// </summary>
public class PlayerDead : MonoBehaviour {
}
