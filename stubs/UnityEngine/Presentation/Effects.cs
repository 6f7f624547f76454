// Stands in for Unity's engine: particle systems and gradients, keeping their values; no particles are made.
using System;

namespace UnityEngine
{
	[Serializable]
	public class Gradient
	{
		[SerializeField] GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])_alphaKeys.Clone(); } set { _alphaKeys = (GradientAlphaKey[])value.Clone(); } }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	public sealed class ParticleSystem : Component
	{
		[SerializeField] float _duration = 5f;
		[SerializeField] Gradient _colorOverLifetime = new Gradient();
		[NonSerialized] bool _playing;

		public bool isPlaying { get { return _playing; } }
		public MainModule main { get { return new MainModule(this); } }
		public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

		public void Play(bool withChildren = true) { Set(withChildren, true); }
		public void Stop(bool withChildren = true) { Set(withChildren, false); }

		// Advances the system by t and leaves it paused, as Unity does.
		public void Simulate(float t, bool withChildren, bool restart) { Set(withChildren, false); }

		/// <summary>
		/// Simulate also comes here with playing false and ignores its time and restart arguments.
		/// With no particles to advance, the stub can only mark the systems as not playing.
		/// </summary>
		void Set(bool withChildren, bool playing)
		{
			if (!withChildren) _playing = playing;
			else foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps._playing = playing;
		}

		public struct MainModule
		{
			readonly ParticleSystem _system;

			internal MainModule(ParticleSystem system) { _system = system; }

			public float duration { get { return _system._duration; } set { _system._duration = value; } }
		}

		public struct ColorOverLifetimeModule
		{
			readonly ParticleSystem _system;

			internal ColorOverLifetimeModule(ParticleSystem system) { _system = system; }

			public MinMaxGradient color { get { return _system._colorOverLifetime; } set { _system._colorOverLifetime = value.gradient; } }
		}

		public struct MinMaxGradient
		{
			public MinMaxGradient(Gradient gradient) { this.gradient = gradient; }

			public Gradient gradient { get; set; }

			public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
		}
	}
}
