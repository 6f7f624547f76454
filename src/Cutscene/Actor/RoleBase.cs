using Gamelogic.Extensions;
using System;
using System.Collections;
using UnityEngine;

namespace Cutscene.Actor
{
	public interface IInitiator
	{
		void Go();
	}

	public class Role<TOwner, TStates, TScenario> : ActorBase, IInitiator
		where TOwner : UnityEngine.Component
		where TStates : struct, IConvertible
		where TScenario : ScenarioBase
	{
		protected TOwner owner;
		protected TScenario scenario;

		public virtual TStates Starting
		{
			get { return default(TStates); }
		}

		public TStates Finished
		{ 
			// Finished is the enum value -1, so every states enum must define a member equal to
			// -1.
			get { return (TStates)Enum.Parse(typeof(TStates), "-1"); } 
		}

		protected StateMachine<TStates> sm;

		private bool stopping;

		void Awake()
		{
			if (!typeof(TStates).IsEnum)
				throw new TypeArgumentException("Actor role states must be of Enum type " + typeof(TStates));
		}

		public override void Setup()
		{
			// Setup must run while a scenario is active, and that scenario must be a TScenario or
			// the cast throws.
			scenario = (TScenario)ScenarioBase.Active;

			sm = new StateMachine<TStates>();

			SetupStateMachine();
		}

		protected virtual void SetupStateMachine()
		{
			// Entering Finished calls Stop; when Stop itself entered Finished, its guard ends that call.
			sm.AddState(Finished, delegate
			{ 
				Stop();
			});
		}

		public void Go()
		{
			sm.CurrentState = Starting;
			// A role is a ScriptableObject, which the engine never updates: the scenario's frames run it until it finishes.
			scenario.StartCoroutine(Updating());
		}

		IEnumerator Updating()
		{
			while (!sm.CurrentState.Equals(Finished))
			{
				Update();
				yield return null;
			}
		}

		public override void Stop()
		{
			if (stopping)
				return;
			stopping = true;
			try
			{
				sm.CurrentState = Finished;
			}
			finally
			{
				stopping = false;
			}
		}

		protected virtual void Update()
		{
			sm.Update();
		}
	}
}
