/*
 * Wraps an integer StateMachine so callers use an actor's local state numbers, translated through
 * the actor's GetStateID when states are added or set with SetState. It also keeps the previous
 * state and raises OnStateChange after every assignment.
 */
using UnityEngine;
using System;
using Gamelogic.Extensions;

public class ActorStateMachine
{
    private ActorOld actor;
    public event Action<ActorOld> OnStateChange;
    private StateMachine<int> _machine;
    public int PreviousState;
    private bool hasState;

    public ActorStateMachine(ActorOld actor)
    {
        this._machine = new StateMachine<int>();
        this.actor = actor;
    }

    public void AddState(int state, Action onEnter, Action onUpdate, Action onLeave)
    {
        _machine.AddState(actor.GetStateID(state), onEnter, onUpdate, onLeave);
    }

    public void AddState(int state, Action onEnter, Action onUpdate)
    {
        _machine.AddState(actor.GetStateID(state), onEnter, onUpdate);
    }

    public void AddState(int state, Action onEnter)
    {
        _machine.AddState(actor.GetStateID(state), onEnter);
    }

    public void AddState(int state)
    {
        _machine.AddState(actor.GetStateID(state));
    }

    public void SetState(int nextState)
    {
        CurrentState = actor.GetStateID(nextState);
    }

    /// <summary>
    /// The setter takes an already translated ID; SetState translates first.
    /// </summary>
    public int CurrentState
    {
        get { return _machine.CurrentState; }
        set
        {
            // PreviousState is recorded only from the second assignment on and stays 0 before
            // that; OnStateChange fires even when the new value equals the old one.
            if (hasState)
                PreviousState = _machine.CurrentState;
            hasState = true;
            _machine.CurrentState = value;
            if (OnStateChange != null)
                OnStateChange(actor);
        }
    }

    public void Update()
    {
        _machine.Update();
    }
}
