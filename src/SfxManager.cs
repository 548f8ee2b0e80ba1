using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One-shot sounds by name, on a kept object named SfxManager (made again when the scene was cleared).
/// </summary>
public static class SfxManager {

	static AudioSource source;

	/// <summary>
	/// The last sound asked for, and every one in order.
	/// </summary>
	public static string last;
	public static List<string> played = new List<string> ();

	public static void Play (string name) {
		last = name;
		played.Add (name);
		if (!source) {
			GameObject holder = new GameObject ("SfxManager");
			Object.DontDestroyOnLoad (holder);
			source = holder.AddComponent<AudioSource> ();
		}
		source.volume = AudioListener.volume;
		source.PlayOneShot (AudioClip.Create (name, 1, 1, 44100, false));
	}
}
