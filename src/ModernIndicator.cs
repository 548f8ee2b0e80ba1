using UnityEngine;

/// <summary>
/// Aircraft prefab component; only the aircraft preview switches it off.
/// </summary>
public class ModernIndicator : MonoBehaviour {
}
