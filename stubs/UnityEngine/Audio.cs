// Stand-in of the Unity engine API: AudioSource, AudioClip, AudioListener (no sound output; play state only).
using System.Collections.Generic;
namespace UnityEngine {
public class AudioClip : Object {
	public float length;
	/// <summary>
	/// Create keeps only the name and a length; unlike Unity's clip, this one stores no channels,
	/// frequency or sample data.
	/// </summary>
	public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
		new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
}
public class AudioListener : Behaviour {
	public static float volume = 1;
	internal static void Reset() => volume = 1;
}
public class AudioSource : Behaviour {
	public AudioClip clip;
	public float volume = 1;
	public bool loop;
	bool playing; float start, shotEnd = -1;
	static float Now => Time.realtimeSinceStartup;
	public bool isPlaying => isActiveAndEnabled && (playing && (loop || clip == null || clip.length <= 0 || Now < start + clip.length) || Now < shotEnd);
	void OnEnable() { if (clip != null) Play(); } // play on awake
	void OnDisable() => Stop();
	public void Play() { playing = clip != null; start = Now; }
	public void PlayDelayed(float delay) { Play(); start += delay; }
	public readonly List<AudioClip> shots = new List<AudioClip>(); // what PlayOneShot was asked for
	public void PlayOneShot(AudioClip c) { shots.Add(c); if (c != null && c.length > 0) shotEnd = Mathf.Max(shotEnd, Now + c.length); }
	public void Stop() { playing = false; shotEnd = -1; }
}
}
