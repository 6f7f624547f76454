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

		// Adds a state to the animator's placeholder controller (the first added is the one it starts in): a blank clip of
		// that length in seconds (0 holds), and the animation event, the method sent to the object's scripts at the clip's end.
		public static void AddState(Animator animator, string name, float length = 0f, string animationEvent = null)
		{
			animator.states.Add(new Animator.State { name = name, length = length, animationEvent = animationEvent });
		}

		// Gives the state's clip a curve on the animator's bool parameter, as a clip animates a parameter: off while it plays,
		// on from the clip's end.
		public static void AddCurve(Animator animator, string state, string parameter)
		{
			animator.states.Find(s => s.name == state).curves.Add(parameter);
		}

		// Adds a transition to the state "to" (from any other state when from is null), taken when all conditions hold:
		// "p" a trigger (consumed) or bool that is set, "!p" a bool that is off, "p==n", "p>n", "p<n" on an int or float,
		// "end" the current state's clip has ended.
		public static void AddTransition(Animator animator, string from, string to, params string[] conditions)
		{
			animator.transitions.Add(new Animator.Transition { from = from, to = to, conditions = conditions });
		}

		// Gives the animator's float parameter the default value a controller would define (0 otherwise).
		public static void SetParameter(Animator animator, string name, float value)
		{
			animator.floatNames.Add(name);
			animator.floatDefaults.Add(value);
		}
	}
}
