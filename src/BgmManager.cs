using UnityEngine;

/// <summary>
/// Background music: one looping track at a time on a kept object named BgmManager.
/// </summary>
public static class BgmManager {

	static AudioSource source;
	static string track;

	/// <summary>
	/// Plays the named track; the track already playing goes on.
	/// </summary>
	public static void Play (string name) {
		if (!source) {
			GameObject holder = new GameObject ("BgmManager");
			Object.DontDestroyOnLoad (holder);
			source = holder.AddComponent<AudioSource> ();
			source.loop = true;
		} else if (track == name) {
			return;
		}
		track = name;
		source.clip = AudioClip.Create (name, 1, 1, 44100, false);
		RefreshVolume ();
		source.Play ();
	}

	public static void Stop () {
		if (source) {
			source.Stop ();
		}
		track = null;
	}

	public static void RefreshVolume () {
		if (source) {
			source.volume = EncryptedPrefs.GetFloat ("MusicVolume", 0.7f);
		}
	}
}
