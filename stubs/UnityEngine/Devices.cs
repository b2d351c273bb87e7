// Stand-in for Unity's engine (UnityEngine): renderer and audio output. Nothing is drawn or heard;
// each sound played and each particle burst prints one line, so a run shows what a player would
// hear and see.
using System;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material own;

		/// <summary>The renderer's own material, as the engine makes one per renderer.</summary>
		public Material material { get => own ??= new Material { name = "Default" }; set => own = value; }

		internal override Component CloneTo (GameObject owner)
		{
			var r = (Renderer)base.CloneTo (owner);
			r.own = own is null ? null : new Material { name = own.name, color = own.color };
			return r;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class ParticleSystem : Component
	{
		public void Emit (int count) => Console.WriteLine ($"particles {name} {count}");
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float vol = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public int priority = 128;
		public bool mute;
		public float time;
		bool playing;
		float startedAt;

		public float volume { get => vol; set => vol = Math.Clamp (value, 0f, 1f); }

		/// <summary>True from Play until the clip's length has played, unless looping.</summary>
		public bool isPlaying => playing && (loop || Time.time - startedAt < (clip is null ? 0f : clip.length));

		public void Play ()
		{
			playing = true;
			startedAt = Time.time;
			if (!mute) Console.WriteLine (FormattableString.Invariant ($"sound {clip?.name ?? "none"} volume {vol:0.##} pitch {pitch:0.##}"));
		}

		public void Pause () => playing = false;

		public void Stop () => playing = false;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Color color = Color.white;
		public float fillAmount = 1f;
		public Sprite sprite;
	}

	public class RawImage : Behaviour
	{
		public Rect uvRect;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}

	/// <summary>The value stays between minValue and maxValue.</summary>
	public class Slider : Behaviour
	{
		float min, max = 1f, val;

		public float minValue { get => min; set { min = value; this.value = val; } }
		public float maxValue { get => max; set { max = value; this.value = val; } }
		public float value { get => val; set => val = Math.Clamp (value, min, Math.Max (min, max)); }
	}
}
