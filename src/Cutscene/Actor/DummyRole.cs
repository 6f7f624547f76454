/*
 * A role that adds no behaviour: it defers setup and stop to its base and registers one state with
 * three empty callbacks.
 */
using Cutscene.Scenario.Stored;

namespace Cutscene.Actor
{
	public class DummyRole : Role<UnityEngine.Transform, DummyRole.States, StoredBase>
	{
		public override void Setup()
		{
			base.Setup();
		}
		public override void Stop()
		{
			base.Stop();
		}
		protected override void SetupStateMachine()
		{
			base.SetupStateMachine();
			sm.AddState(Starting, delegate
			{
			},
			delegate
			{
			},
			delegate
			{
			});
		}

		public enum States
		{
			/// <summary>
			/// Start takes the value zero, so None sits just below it.
			/// </summary>
			None = -1,
			Start,
		}
	}
}
