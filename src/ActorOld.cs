/*
 * Base MonoBehaviour for scripted actors that run an integer state machine. Setup creates the
 * ActorStateMachine and calls SetupStateMachine, so it must run before Update, IsCurrentState,
 * IsPreviousState or AddStateListener, which all use sm. Local state numbers are mapped through
 * GetStateID, letting each role keep its states in its own numeric range.
 */
using System;
using UnityEngine;
using Gamelogic.Extensions;

public class ActorOld : MonoBehaviour
{
    public enum Role
    {
        None,
        SpecialMapPortalPlayer,
        LockGateMapVillain,
        LockGateMapCamera,
        MansionIntroMap,
        MansionIntro,
        GameTutorialLevel1Controller,
        GameTutorialLevel2Controller,
        GameTutorialLevel3Controller,
        MapWalkerPlayer,
        MapZoneExitBalloon,
        TravelLogIntroMain,
        WorldEndNoMoreLevelsMessage,
        WorldEndNoMoreLevelsDialogue,
        TrophyRoomIntroMap,
        TrophyRoomIntro,
        HalloweenIntro,
        SpecialZoneEnter
    }

    public class State
    {
        const int ROLE_MULTIPLIER = 100;
        protected int roleOffset;

        public State(Role role)
        {
            // Example: LockGateMapCamera has value 3, so the offset is 300 and local state 1
            // becomes 301; local IDs stay apart from other roles' while they are below 100.
            roleOffset = (int)role * ROLE_MULTIPLIER;
        }

        public int GetStateID(int stateId)
        {
            return roleOffset + stateId;
        }
    }

    public interface IGroundDig
    {
        bool CanDig(Ground g);
    }

    protected ActorStateMachine sm;

    /// <summary>
    /// Subclasses return their Role, which ActorTemplate feeds into State for the offset.
    /// </summary>
    public virtual Role Type
    {
        get { return Role.None; }
    }

    protected virtual void Awake() { }

    /// <summary>
    /// mngr is unused here; ActorTemplate reads its own cutscene from the argument.
    /// </summary>
    public virtual void Setup(CutsceneOld mngr = null)
    {
        sm = new ActorStateMachine(this);
        SetupStateMachine();
    }

    public virtual void Go() { }

    public virtual void Stop() { }

    protected virtual void SetupStateMachine() { }

    /// <summary>
    /// Subclasses override this to apply their State offset; here every local ID maps to 0.
    /// </summary>
    public virtual int GetStateID(int stateId)
    {
        return 0;
    }

    /// <summary>
    /// Takes a local number and translates it, so an already offset ID must not be passed.
    /// </summary>
    public bool IsCurrentState(int stateId)
    {
        return sm.CurrentState == GetStateID(stateId);
    }

    public bool IsPreviousState(int stateId)
    {
        return sm.PreviousState == GetStateID(stateId);
    }

    /// <summary>
    /// Listeners receive this actor after every state assignment, including ones that set the same
    /// state again.
    /// </summary>
    public void AddStateListener(Action<ActorOld> listener)
    {
        sm.OnStateChange += listener;
    }

    public virtual void StateListener(ActorOld role) { }

    protected virtual void Update()
    {
        sm.Update();
    }

    protected virtual void OnDestroy() { }
}
