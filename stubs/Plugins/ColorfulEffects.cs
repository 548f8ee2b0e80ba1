// Stand-in for the camera image effects CC_RadialBlur and CC_BrightnessContrastGamma: there is
// no renderer here, so they are plain components holding their settings.
using UnityEngine;

public class CC_RadialBlur : MonoBehaviour {
	public float amount = 0.1f;
}

public class CC_BrightnessContrastGamma : MonoBehaviour {
}
