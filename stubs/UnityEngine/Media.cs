// Stand-in for the Unity engine: pictures and sounds with no device. Each holds its state, and sound
// sources play their clips through in time, for the example to show.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Vector2 GetTextureOffset(string name) { Vector2 v; offsets.TryGetValue(name, out v); return v; }
		public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();

		/// <summary>
		/// These bounds are centred on the position and sized only by the absolute world scale,
		/// ignoring rotation and the sprite or mesh, whereas Unity's renderer bounds enclose the
		/// drawn geometry.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Rect pixelRect = new Rect(0, 0, Screen.width, Screen.height);
	}

	public class Canvas : Behaviour { }

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public int particleCount { get; private set; }

		/// <summary>
		/// The count only grows here, whereas in Unity particles die after their lifetime and the
		/// count is capped by maxParticles.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		int state;
		float stateTime;

		// Puts the layer's state at that point of its time; speed then plays it on.
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			state = stateNameHash;
			stateTime = normalizedTime;
		}
	}

	public class Halo : Behaviour { }

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool ignoreListenerVolume;
		float level = 1;
		[System.NonSerialized] List<KeyValuePair<AudioClip, float>> shots = new List<KeyValuePair<AudioClip, float>>();

		public float volume { get { return level; } set { level = Mathf.Clamp(value, 0, 1); } }
		public float time { get; set; }
		public bool isPlaying { get; private set; }
		// The one-shot clips still sounding.
		public IEnumerable<AudioClip> OneShots { get { return shots.Select(s => s.Key); } }

		public void Play() { isPlaying = clip != null; time = 0; }
		public void Stop() { isPlaying = false; time = 0; }
		public void PlayOneShot(AudioClip clip) { if (clip != null) shots.Add(new KeyValuePair<AudioClip, float>(clip, clip.length)); }

		internal void Advance(float dt)
		{
			shots = shots.Select(s => new KeyValuePair<AudioClip, float>(s.Key, s.Value - dt)).Where(s => s.Value > 0).ToList();
			if (!isPlaying) return;
			time += dt;
			if (time < clip.length) return;
			if (loop) time -= clip.length;
			else Stop();
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text) { this.text = text; }
	}
}
