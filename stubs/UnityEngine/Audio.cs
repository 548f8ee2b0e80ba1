// Stand-in of the Unity engine API: AudioSource, AudioClip, AudioListener (no sound output; play state only).
namespace UnityEngine {
public class AudioClip : Object {
	public float length;
	public int samples, channels, frequency;
	public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
		new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
}
public class AudioListener : Behaviour {
	public static float volume = 1;
	public static bool pause;
	internal static void Reset() { volume = 1; pause = false; }
}
public class AudioSource : Behaviour {
	public AudioClip clip;
	public float volume = 1, pitch = 1, spatialBlend;
	public bool loop, mute, playOnAwake = true;
	bool playing; float start, shotEnd = -1;
	static float Now => Time.realtimeSinceStartup;
	float Len(AudioClip c) => c.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
	public bool isPlaying => isActiveAndEnabled && (playing && (loop || clip == null || clip.length <= 0 || Now < start + Len(clip)) || Now < shotEnd);
	void OnEnable() { if (playOnAwake && clip != null) Play(); }
	void OnDisable() => Stop();
	public void Play() { playing = clip != null; start = Now; }
	public void PlayDelayed(float delay) { Play(); start += delay; }
	public void PlayOneShot(AudioClip c, float volumeScale = 1) { if (c != null && c.length > 0) shotEnd = Mathf.Max(shotEnd, Now + Len(c)); }
	public void Stop() { playing = false; shotEnd = -1; }
}
}
