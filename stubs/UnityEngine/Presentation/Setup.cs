// Stands in for Unity's engine: the project settings and controller data that the host gives the presentation side.
namespace UnityEngine.StandIn
{
	public static class Presentation
	{
		// The project's sorting layers in drawing order ("Default" is always first, with id 0); cleared on Engine.Reset.
		public static void SetSortingLayers(params string[] names) { SortingLayer.Define(names); }

		// Attaches a state machine behaviour to the animator's state (every state when state is null), as a controller
		// would. Animator.Play then calls OnStateExit/OnStateEnter, and each frame the current state's OnStateUpdate runs.
		public static void AddBehaviour(Animator animator, StateMachineBehaviour behaviour, string state = null)
		{
			animator.behaviours.Add(new Animator.StateBehaviour { state = state, behaviour = behaviour });
		}

		// Gives the animator's float parameter the default value a controller would define (0 otherwise).
		public static void SetParameter(Animator animator, string name, float value)
		{
			animator.floatNames.Add(name);
			animator.floatDefaults.Add(value);
		}
	}
}
