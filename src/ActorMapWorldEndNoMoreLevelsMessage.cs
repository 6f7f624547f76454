/*
 * Shows a congratulations message on the map, then an end popup, and finishes when that popup is
 * closed. Setup wires the two buttons and turns on the UI animator's Congratulations flag. Go
 * enters MessageOpen, which allows closing after 2 s. A message click after that opens the end
 * message and moves to PopupOpen, and the popup's close click sets a flag that PopupOpen turns
 * into settings.HasFinished.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ActorMapWorldEndNoMoreLevelsMessage : ActorOld
{
    private CutsceneMapWorldEndNoMoreLevelsMessage mngr;
    private CutsceneMapWorldEndNoMoreLevelsMessage.Settings settings;
    private States states;

    public class States : ActorOld.State
    {
        public static readonly int
            None = 0,
            MessageOpen = 1,
            PopupOpen = 2;

        public States(ActorOld.Role role) : base(role) { }
    }

    public override ActorOld.Role Type { get { return ActorOld.Role.TravelLogIntroMain; } }

    public override int GetStateID(int stateId)
    {
        return states.GetStateID(stateId);
    }

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneMapWorldEndNoMoreLevelsMessage;
        settings = mngr.Active as CutsceneMapWorldEndNoMoreLevelsMessage.Settings;
        states = new States(Type);

        sm = new ActorStateMachine(this);
        base.Setup();

        mngr.congratulations.onClick.AddListener(OnMessageClicked);
        mngr.reachedAllLevelsClose.onClick.AddListener(OnPopupClicked);

        // The event system object is enabled so the UI buttons wired above can receive clicks.
        MapReferences.Instance.eventSystem.SetActive(true);
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Congratulations, true);
    }

    Material _normalCatMat;
    
    bool canCloseMessage = false;
    public void OnMessageClicked()
    {
        // Clicks during the first 2 s of MessageOpen are ignored.
        if (canCloseMessage)
        {
            MapUIManager.Instance.OpenEndMessage();
            sm.SetState(States.PopupOpen);
            MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Congratulations, false);
        }
    }

    bool canFinish = false;
    public void OnPopupClicked()
    {
        canFinish = true;
    }

    protected override void SetupStateMachine()
    {
        // Becomes an absolute time on entry: entering at Time.time 4 allows closing once Time.time
        // passes 6.
        float delay = 2;
        sm.AddState(States.MessageOpen,
            onEnter: () => { delay += Time.time; },
            onUpdate: () =>
            {
                if (Time.time > delay)
                {
                    canCloseMessage = true;
                }
            });

        sm.AddState(States.PopupOpen,
            onEnter: () => { },
            onUpdate: () =>
            {
                if (canFinish)
                {
                    settings.HasFinished = true;
                }
            });
        
        sm.AddState(States.None);

        sm.SetState(States.None);
    }

    public override void Go()
    {
        sm.SetState(States.MessageOpen);
        base.Go();
    }

    public override void StateListener(ActorOld role) {}
}
