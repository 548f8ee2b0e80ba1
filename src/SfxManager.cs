using UnityEngine;

/// <summary>
/// One-shot sounds by name, on a kept object named SfxManager (made again when the scene was cleared).
/// </summary>
public static class SfxManager {

	static AudioSource source;

	public static void Play (string name) {
		if (!source) {
			GameObject holder = new GameObject ("SfxManager");
			Object.DontDestroyOnLoad (holder);
			source = holder.AddComponent<AudioSource> ();
		}
		source.volume = AudioListener.volume;
		source.PlayOneShot (AudioClip.Create (name, 1, 1, 44100, false));
	}
}
