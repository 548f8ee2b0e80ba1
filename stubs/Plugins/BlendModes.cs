// Stand-in for the BlendModes UI effect: no renderer here, a plain component.
using UnityEngine;

namespace BlendModes {
	public class BlendModeEffect : MonoBehaviour {
	}
}
