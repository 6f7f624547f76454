using UnityEngine;
using System;

/**
 * Any actor in the game is extented from Actor class
 * Except for local things such as images, particles or arrows
 * 
 * Any actor has a state machine linked through 
 */

public class Actor : MonoBehaviour
{
    // Each entity is tied to a State Machine
    protected ActorStateMachine sm;


    // Each entity is declared for a specific role of the game
    // This is control what kind of this actor can do and interactions with other entities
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
        WorldEndNoMoreLevelsDialogue
    }

    // State role needs to declare different ids that is posted on the list
    // there are some empty slots for the debugging purpose and unexpected cases
    public class State
    {
        /// <summary>
        /// Each role gets a block of 100 ids: MapWalkerPlayer (value 9) with state 3 gives 903.
        /// </summary>
        private const int ROLE_MULTIPLIER = 100;
        protected int roleOffset;

        public State(Role role)
        {
            // Ids come from enum order, so inserting or reordering roles changes every later
            // role's ids; a stateId outside 0 to 99 lands in another role's block.
            roleOffset = (int)role * ROLE_MULTIPLIER;
        }

        public int GetStateID(int stateId)
        {
            return roleOffset + stateId;
        }
    }

    public virtual Role Type {
        get {
             return  Role.None;
        }
    }


    #region MonoBehaviours and setup methods

    protected virtual void Awake()
    {

    }

    public virtual void Setup(Cutscene mngr = null)
    {
        // Create a state machine.
        sm = new ActorStateMachine(this);
        // Runs after sm is assigned so overrides can configure it; sm exists only after Setup.
        SetupStateMachine();
    }

    public virtual void Go()
    {

    }

    public virtual void Stop()
    {

    }

    #endregion




    #region State Machine related

    // This must be inherited by child class 
    // to specify the state machine for the special state logics
    protected virtual void SetupStateMachine()
    {

    }

    // This provide a logical state id based on current state role
    public virtual int GetStateID(int stateId)
    {
        // The base returns 0 for every input, so state checks compare against 0 unless overridden.
        return 0;
    }

    // Check if it is the state
    public bool IsCurrentState(int stateId)
    {
        return sm.CurrentState == GetStateID(stateId);
    }

    // Check if it was the state
    public bool IsPreviousState(int stateId)
    {
        return sm.PreviousState == GetStateID(stateId);
    }

    // This is to register someone interested in the state change
    public void AddStateListener(Action<Actor> listener)
    {
         // Listeners receive this actor on every state change of its machine.
         sm.OnStateChange += listener;     
    }

    public virtual void StateListener(Actor role)
    {
    }

    protected virtual void Update()
    {
        // Drives the state machine each frame, so Setup must have created sm before the first
        // Update.
        sm.Update();
    }
    #endregion

    #region Common Interactive Actor Interfaces

    public interface IGroundDig
    {
        bool CanDig(Ground g);
    }

    #endregion
}
