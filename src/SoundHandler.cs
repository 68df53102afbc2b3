using UnityEngine;
using System.Collections.Generic;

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
	
	Dictionary<AudioClip, AudioSource> sources = new Dictionary<AudioClip, AudioSource>();
	
	void Awake() {
		self = this;
	}
	
	/// <summary>
	/// Plays the clip at the volume, or with play false stops it.
	/// </summary>
	public static void playClip(AudioClip clip, bool play = true, float volume = 1f) {
		AudioSource source;
		if (!self.sources.TryGetValue(clip, out source)) {
			source = self.gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.clip = clip;
			self.sources[clip] = source;
		}
		source.volume = volume;
		if (play) {
			source.Play();
		} else {
			source.Stop();
		}
	}
}
