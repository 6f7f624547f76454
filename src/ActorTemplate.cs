/*
 * Minimal actor with two states, None and Free. Setup takes the tutorial cutscene and its active
 * settings, builds the role-offset state table and starts in None; Go switches to Free, whose
 * callbacks are all empty.
 */
using System;
using UnityEngine;
using Gamelogic.Extensions;

public class ActorTemplate : ActorOld
{
    private CutsceneGameTutorial mngr;
    private CutsceneGameTutorial.Settings settings;
    private States states;

    public class States : ActorOld.State
    {
        /// <summary>
        /// Left unassigned, so None is 0 and maps to the role offset itself.
        /// </summary>
        public static readonly int None;
        public static readonly int Free = 1;

        public States(Role role) : base(role) { }
    }

    public override Role Type
    {
        get { return Role.None; }
    }

    public override int GetStateID(int stateId)
    {
        return states.GetStateID(stateId);
    }

    /// <summary>
    /// scenario must be a CutsceneGameTutorial; states is built before base.Setup because
    /// SetupStateMachine adds states through GetStateID, which reads it.
    /// </summary>
    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneGameTutorial;
        settings = mngr.Active as CutsceneGameTutorial.Settings;
        states = new States(Type);

        sm = new ActorStateMachine(this);
        base.Setup();
    }

    protected override void SetupStateMachine()
    {
        sm.AddState(States.Free,
            () => { },
            () => { },
            () => { }
        );


        sm.AddState(States.None);

        // Registered last, and set after both states exist, so the machine starts in None.
        sm.SetState(ActorTemplate.States.None);
    }

    public override void Go()
    {
        sm.SetState(ActorTemplate.States.Free);

        base.Go();
    }

    public override void StateListener(ActorOld role) { }
}
