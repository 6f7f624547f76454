/*
 * Runs the travel-log intro cutscene's main actor, which plays the cutscene's dialogue and reports
 * when it ends. Setup binds to the cutscene manager and its active settings, then builds the state
 * IDs and the state machine. SetupStateMachine starts the actor idle in None. Go jumps straight to
 * Speak, and FadeIn also leads to Speak. Speak starts the manager's dialogue and keeps setting
 * settings.HasFinished once that dialogue reports it has finished.
 */
using UnityEngine;

public class ActorTravelLogIntroTravelLog : ActorOld
{
    private CutsceneTravelLogIntroMain mngr;

    private CutsceneTravelLogIntroMain.Settings settings;
    private States states;

    public override Role Type => Role.TravelLogIntroMain;

    private Material _normalCatMat;

    public override int GetStateID(int stateId)
    {
        return states.GetStateID(stateId);
    }

    public override void Setup(CutsceneOld scenario)
    {
        // The scenario must be a CutsceneTravelLogIntroMain; otherwise mngr is null and the next
        // line throws.
        mngr = scenario as CutsceneTravelLogIntroMain;
        settings = mngr.Active as CutsceneTravelLogIntroMain.Settings;

        states = new States(Type);
        sm = new ActorStateMachine(this);

        base.Setup(null);
    }

    public void ToggleDarkenItem(GameObject item, bool toggle)
    {
        mngr.bgDarken.SetActive(toggle);
        item.SetActive(toggle);
    }

    protected override void SetupStateMachine()
    {
        // The lambdas capture this local. Entering FadeIn at Time.time 10.0 makes it 11.0, so
        // Speak follows about one second later.
        float delay = 1;

        sm.AddState(States.FadeIn, () =>
        {
            delay += Time.time;
        }, () =>
        {
            if (Time.time>delay)
            {
                sm.SetState(States.Speak);
            }
        });

        sm.AddState(States.Speak, () =>
        {
            mngr.Dialogue.StartDialogue();
        }, () =>
        {
            if (mngr.Dialogue.HasFinished)
            {
                // The flag is set again on every update while the actor stays in Speak.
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

    public override void StateListener(ActorOld role)
    {
    }

    public class States : ActorOld.State
    {
        /// <summary>
        /// Left at its default of 0.
        /// </summary>
        public static readonly int None;
        public static readonly int FadeIn = 1;
        public static readonly int Speak = 2;

        public States(Role role) : base(role)
        {
        }
    }
}
