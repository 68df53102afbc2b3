using UnityEngine;

/// <summary>
/// Plays the game's sound effects, each clip on its own AudioSource.
/// </summary>
public class SoundHandler : MonoBehaviour {
	
	public static SoundHandler self;
	
	public AudioClip clip_typewriter;
	public AudioClip clip_gear_up;
	public AudioClip clip_gear_down;
	public AudioClip clip_stall;
	public AudioClip clip_touch;
	public AudioClip clip_water_external;
	
	void Awake() {
		self = this;
	}
	
	/// <summary>
	/// Plays the clip at the volume, or with play false stops it.
	/// </summary>
	public static void playClip(AudioClip clip, bool play = true, float volume = 1f) {
		AudioSource source = null;
		foreach (AudioSource s in self.GetComponents<AudioSource>()) {
			if (s.clip == clip) {
				source = s;
			}
		}
		if (source == null) {
			source = self.gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.clip = clip;
		}
		source.volume = volume;
		if (play) {
			source.Play();
		} else {
			source.Stop();
		}
	}
}
