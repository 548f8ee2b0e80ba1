// Stand-in for the AudioProcessor beat detector: there is no audio device to analyse, so it only
// keeps the callbacks it is given.
using System.Collections.Generic;
using UnityEngine;

public class AudioProcessor : MonoBehaviour {
	public interface AudioCallbacks {
		void OnbeatDetected(float value);
		void onSpectrum(float[] spectrum);
	}

	public List<AudioCallbacks> callbacks = new List<AudioCallbacks>();

	public void addAudioCallback(AudioCallbacks callback) { callbacks.Add(callback); }
}
