/*
 * Defines the scenario MonoBehaviour, which owns a list of components and drives their hooks, and
 * the static Active scenario. Play runs Setup first, so every component gets OnSetup before
 * OnPlay. Setting HasFinished to true calls Stop, which fires OnStop on each component in list
 * order and then clears Active.
 */
using UnityEngine;

using Cutscene.Component;
using Cutscene.Settings;

namespace Cutscene.Component
{
	public interface IOwner
	{ 
		System.Collections.Generic.List<ComponentBase> Components { get; }
	}
}

namespace Cutscene
{
	public class ScenarioBase : MonoBehaviour, IOwner
	{
		public static ScenarioBase Active { get; protected set; }

		public System.Collections.Generic.List<ComponentBase> Components
		{
			get { return _components; }
		}
		System.Collections.Generic.List<ComponentBase> _components = new System.Collections.Generic.List<ComponentBase>();

		[System.Serializable]
		public class References
		{
			public GameObject dummyReference;
		}
		public Timing timing;
		public References references;

		bool _hasFinished;

		protected virtual void Awake()
		{ 
		}

		/// <summary>
		/// Matches only when the configured timing equals the requested one; subclasses add further
		/// checks on top of this.
		/// </summary>
		public virtual bool ShouldPlay(Timing timing)
		{
			return this.timing == timing;
		}

		public bool HasFinished
		{
			get { return _hasFinished; }
			set
			{ 
				_hasFinished = value;

				// Only true triggers Stop; setting false just resets the flag and undoes nothing.
				if (_hasFinished)
					Stop();
			}
		}

		public virtual void Setup()
		{
			Components.ForEach(c => c.OnSetup());
		}

		public virtual void Play()
		{
			Setup();

			Components.ForEach(c => c.OnPlay());
		}

		public virtual void Stop()
		{
			Components.ForEach(c => c.OnStop());

			// Active is cleared even when another scenario was the active one.
			Active = null;
		}
	}
}
