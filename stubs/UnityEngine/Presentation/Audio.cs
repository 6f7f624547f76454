// Stands in for Unity's engine: the audio module (clips, sources and the mixer), keeping values and playing state; no sound is played.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public class AudioBehaviour : Behaviour
	{
	}

	public sealed class AudioSource : AudioBehaviour
	{
		[SerializeField] AudioClip _clip;
		[SerializeField] float _volume = 1f;
		[System.NonSerialized] bool _playing;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return _playing; } }

		public void Play() { _playing = true; }
		public void PlayDelayed(float delay) { _playing = true; }
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { _playing = false; }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> _values = new Dictionary<string, float>();

		/// <summary>
		/// This stub stores any name and returns true; Unity returns false for a name the mixer
		/// doesn't expose.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			_values[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }
	}
}
