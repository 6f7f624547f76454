// Stands in for the Gamelogic Extensions asset (Gamelogic.Extensions): its state machine.
using System;
using System.Collections.Generic;

namespace Gamelogic.Extensions
{
	/// <summary>
	/// Setting CurrentState runs the old state's onExit, then the new state's onEnter, also when the state is set again.
	/// Update runs the current state's onUpdate.
	/// </summary>
	public class StateMachine<TLabel>
	{
		class State
		{
			public Action onEnter, onUpdate, onExit;
		}

		readonly Dictionary<TLabel, State> _states = new Dictionary<TLabel, State>();
		State _current;
		TLabel _currentLabel;

		public void AddState(TLabel label, Action onEnter = null, Action onUpdate = null, Action onExit = null)
		{
			_states[label] = new State { onEnter = onEnter, onUpdate = onUpdate, onExit = onExit };
		}

		/// <summary>Entering the state sets the sub-machine to its start state; updating it updates the sub-machine.</summary>
		public void AddState<TSubStateLabel>(TLabel label, StateMachine<TSubStateLabel> subMachine, TSubStateLabel subMachineStartState)
		{
			AddState(label, () => subMachine.CurrentState = subMachineStartState, subMachine.Update);
		}

		public TLabel CurrentState
		{
			get { return _currentLabel; }
			set
			{
				if (_current != null && _current.onExit != null) _current.onExit();
				_currentLabel = value;
				_states.TryGetValue(value, out _current);
				if (_current != null && _current.onEnter != null) _current.onEnter();
			}
		}

		public void Update()
		{
			if (_current != null && _current.onUpdate != null) _current.onUpdate();
		}
	}
}

namespace Gamelogic.Extensions.Algorithms
{
}
