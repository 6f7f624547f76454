/*
 * Runs a map cutscene that is only dialogue. Go enters Speak, which starts the manager's dialogue
 * and marks the cutscene settings finished once the dialogue reports done.
 */
using System;

using UnityEngine;


public class ActorMapWorldEndNoMoreLevelsDialogue : ActorOld
{
    private CutsceneMapWorldEndNoMoreLevelsDialogue mngr;
    private CutsceneMapWorldEndNoMoreLevelsDialogue.Settings settings;
    private States states;

    public class States : ActorOld.State
    {
        public static readonly int
            None = 0,
            Speak = 1;

        public States(ActorOld.Role role) : base(role) { }
    }

    public override ActorOld.Role Type { get { return ActorOld.Role.TravelLogIntroMain; } }

    public override int GetStateID(int stateId)
    {
        return states.GetStateID(stateId);
    }

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneMapWorldEndNoMoreLevelsDialogue;
        settings = mngr.Active as CutsceneMapWorldEndNoMoreLevelsDialogue.Settings;
        states = new States(Type);

        // sm must exist before SetupStateMachine adds Speak and None to it.
        sm = new ActorStateMachine(this);
        base.Setup();
    }

    protected override void SetupStateMachine()
    {
        sm.AddState(States.Speak, 
            onEnter:    () => 
            {
                mngr.Dialogue.StartDialogue();
            },
            onUpdate:   () => 
            {
                // No state change follows, so once the dialogue has finished this flag is set
                // again on every frame.
                if (mngr.Dialogue.HasFinished)
                {
                    settings.HasFinished = true;
                }
            });

        sm.AddState(States.None);

        sm.SetState(States.None);
    }

    public override void Go()
    {
        sm.SetState(States.Speak);
        base.Go();
    }

    public override void StateListener(ActorOld role) {}
}
