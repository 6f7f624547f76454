/*
 * Two cutscene actors drive the mansion introduction. Each starts dialogue, polls it for progress,
 * and shows buttons under a darkening overlay. The mansion actor also subscribes to the manager's
 * input holders, and its states are advanced by these clicks and by an external artefact callback.
 * The map actor runs a short dialogue and then reveals the mansion button. Both set their cutscene
 * settings' HasFinished to end the cutscene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActorMansionIntroMansion : ActorOld
{
    public class States : State
    {
        #region IDs
        public static readonly int None = 0;
        public static readonly int Hall1stStarting = 1;
        public static readonly int Hall1stWaitTrophyRoom = 2;
        public static readonly int TrophyRoom = 3;
        public static readonly int TrophyRoomWaitExit = 4;
        public static readonly int Hall2ndWaitPetRoom = 5;
        public static readonly int PetRoom = 6;
        public static readonly int PetRoomWaitExit = 7;
        public static readonly int Hall3rdEnding = 8;
        #endregion
        
        public States(Role role) : base(role) { }
    }

    public override Role Type { get { return Role.MansionIntro; } }
    public override int GetStateID(int stateId) { return states.GetStateID(stateId); }

    /// <summary>
    /// Static access point for outside callers such as the artefact code that calls
    /// OnArtefactInitialized.
    /// </summary>
    public static ActorMansionIntroMansion Instance { get; set; }
    private CutsceneMansionIntroMain mngr;
    private CutsceneMansionIntroMain.Settings settings;
    private States states;

    Material _normalCatMat;

    protected override void Awake()
    {
        // The first instance to wake becomes Instance; later ones leave it unchanged, while
        // destroying any instance clears it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    protected override void OnDestroy()
    {
        Instance = null;
    }

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneMansionIntroMain;
        settings = mngr.Active as CutsceneMansionIntroMain.Settings;
        states = new States(Type);
        sm = new ActorStateMachine(this);
        base.Setup(null);
        
        // Every input holder of the manager routes its clicks to OnHolderInput, so this actor
        // reacts to all cutscene buttons.
        var holders = ((ICutsceneInputEvents)mngr).InputEventHolders as List<CutsceneInputEventHolder>;
        for (int i = 0; i < holders.Count; i++)
        {
            CutsceneInputEventHolder holder = holders[i];
            holder.OnClick += OnHolderInput;
        }
    }

    internal void OnHolderInput(CutsceneInputEventHolder holder)
    {
        // TrophyRoomButton only hides the button and overlay. TrophyBackToHall finishes the
        // cutscene and loads the Map scene. ExitMansionButton and unknown types do nothing.
        switch (holder.Type)
        {
            case CutsceneInputEventHolder.Types.TrophyRoomButton:
                ToggleDarkenItem(mngr.trophyRoomButton, false);
                break;
            case CutsceneInputEventHolder.Types.TrophyBackToHall:
                settings.HasFinished = true;
                SceneLoader.Load("Map", true);
                break;
            case CutsceneInputEventHolder.Types.ExitMansionButton:
                break;
            default: break;
        }
    }

    /// <summary>
    /// The overlay and the item are always shown or hidden together, so a visible button always
    /// sits above the darkened background.
    /// </summary>
    public void ToggleDarkenItem(GameObject item, bool toggle)
    {
        mngr.bgDarken.SetActive(toggle);
        item.SetActive(toggle);
    }

    /// <summary>
    /// Entering TrophyRoom starts the trophy-room dialogue.
    /// </summary>
    public void OnArtefactInitialized()
    {
        sm.SetState(States.TrophyRoom);
    }

    protected override void SetupStateMachine()
    {
        sm.AddState(States.Hall1stStarting, () =>
        {
            mngr.Dialogue.StartDialogue();
        }, () =>
        {
            // Leaves the opening state once the dialogue reports index 0.
            if (mngr.Dialogue.IsOnIndex(0))
            {
                sm.SetState(States.Hall1stWaitTrophyRoom);
            }
        });

        // No tick or exit work; this state ends only through an outside call such as
        // OnArtefactInitialized.
        sm.AddState(States.Hall1stWaitTrophyRoom, () =>
        {
            ToggleDarkenItem(mngr.trophyRoomButton, true);
        }, () => { }, () => { });

        sm.AddState(States.TrophyRoom, () =>
        {
            mngr.Dialogue.StartDialogue();
        }, () =>
        {
            // When the trophy-room dialogue finishes, the exit button is revealed through
            // TrophyRoomWaitExit.
            if (mngr.Dialogue.HasFinished)
            {
                sm.SetState(States.TrophyRoomWaitExit);
            }
        });

        sm.AddState(States.TrophyRoomWaitExit, () =>
        {
            ToggleDarkenItem(mngr.trophyRoomExitButton, true);
        }, () => { }, () => { });

        sm.AddState(States.Hall3rdEnding, () =>
        {

        }, () =>
        {
            // This check runs every tick, so once the dialogue finishes the button and finished
            // flag are set again on each tick.
            if (mngr.Dialogue.HasFinished)
            {
                ToggleDarkenItem(mngr.exitMansionButton, true);
                settings.HasFinished = true;
            }
        });
        
        sm.AddState(States.None);
        sm.SetState(States.None);
    }

    public override void Go()
    {
        // Go enters at Hall1stWaitTrophyRoom, so the trophy-room button shows at once and
        // Hall1stStarting is skipped.
        sm.SetState(States.Hall1stWaitTrophyRoom);
        base.Go();
    }

    public override void StateListener(ActorOld role)
    {
    }
}

public class ActorMansionIntroMap : ActorOld
{
    public class States : State
    {
        #region IDs
        public static readonly int None = 0;
        public static readonly int Starting = 1;
        public static readonly int Ending = 8;
        #endregion
        public States(Role role) : base(role) { }
    }

    public override Role Type { get { return Role.MansionIntroMap; } }
    public override int GetStateID(int stateId) { return states.GetStateID(stateId); }

    private CutsceneMansionIntroMap mngr;
    private CutsceneMansionIntroMap.Settings settings;
    private States states;

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneMansionIntroMap;
        settings = mngr.Active as CutsceneMansionIntroMap.Settings;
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
        sm.AddState(States.Starting, () =>
        {
            mngr.Dialogue.StartDialogue();
        }, () =>
        {
            // Switches to Ending once the dialogue reaches index 1; Ending then waits for the
            // whole dialogue to finish.
            if (mngr.Dialogue.IsOnIndex(1))
            {
                sm.SetState(States.Ending);
            }
        });

        sm.AddState(States.Ending, () =>
        {

        }, () =>
        {
            if (mngr.Dialogue.HasFinished)
            {
                // The mansion button appears only after the dialogue finishes, together with the
                // finished flag.
                ToggleDarkenItem(mngr.mansionButton, true);
                settings.HasFinished = true;
            }
        });

        sm.AddState(States.None);
        sm.SetState(States.None);
    }

    public override void Go()
    {
        sm.SetState(States.Starting);
        base.Go();
    }

    public override void Stop()
    {
        // Stopping early still counts as finished, and the machine returns to None before the base
        // class stops.
        settings.HasFinished = true;
        sm.SetState(States.None);
        base.Stop();
    }

    public override void StateListener(ActorOld role)
    {
    }
}
