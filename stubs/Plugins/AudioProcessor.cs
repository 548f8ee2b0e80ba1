// Stand-in for the AudioProcessor beat detector: there is no audio device to analyse, so it never
// calls the callbacks it is given.
using UnityEngine;

public class AudioProcessor : MonoBehaviour {
	public interface AudioCallbacks {
		void OnbeatDetected(float value);
		void onSpectrum(float[] spectrum);
	}

	public void addAudioCallback(AudioCallbacks callback) { }
}
