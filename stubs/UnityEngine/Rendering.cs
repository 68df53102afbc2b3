// Stand-in for the Unity engine: not Unity's code. Nothing is drawn: renderers, cameras, lights,
// particles, audio and animation hold what is set. The console is the screen: each change of an
// active TextMesh's text prints one line "[object name] text".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		/// <summary>A box of the object's scale around its position.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Vector2 mainTextureOffset;
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get {
				foreach (GameObject g in Engine.objects) {
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled && g.tag == "MainCamera" && g.activeInHierarchy) return c;
				}
				return null;
			}
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class TextMesh : Component
	{
		string shown = string.Empty;
		public string text
		{
			get { return shown; }
			set {
				if (value == shown) return;
				shown = value;
				if (gameObject.activeInHierarchy) Console.WriteLine("[" + name + "] " + value.Replace("\n", "\\n"));
			}
		}
	}

	public sealed class RenderSettings : Object
	{
		public static bool fog;
	}

	public sealed class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public struct Particle
	{
		public Vector3 position;
		public float size;
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public float minEmission;
		public float maxEmission;
		List<Particle> live = new List<Particle>();
		/// <summary>A copy of the live particles; setting it replaces them.</summary>
		public Particle[] particles { get { return live.ToArray(); } set { live = new List<Particle>(value); } }
		public void Emit(int count) { for (int i = 0; i < count; i++) live.Add(new Particle { position = transform.position, size = 1f }); }
	}

	public class ParticleRenderer : Renderer
	{
		public Rect[] uvTiles = new Rect[0];
	}

	public class AudioClip : Object { }

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioSource : Behaviour
	{
		public AudioRolloffMode rolloffMode;
		public bool playOnAwake = true;
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationClip : Object { }

	public enum QueueMode { CompleteOthers, PlayNow }

	public class AnimationState
	{
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationState playing;

		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState(); }
		public AnimationState this[string stateName]
		{
			get {
				AnimationState s;
				return states.TryGetValue(stateName, out s) ? s : null;
			}
		}
		public bool Play(string stateName)
		{
			playing = this[stateName];
			return playing != null;
		}
		public AnimationState PlayQueued(string stateName, QueueMode mode)
		{
			Play(stateName);
			return playing;
		}
		public void Stop() { playing = null; }
	}
}
