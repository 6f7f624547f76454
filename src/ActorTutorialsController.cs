/*
 * Scripts the level 2 and level 3 gameplay tutorials. Each controller limits which ground cells
 * the player may dig through CanDig. It waits for the player to reach set coordinates and locks
 * movement while dialogue plays. A pointing hand then marks the one cell to dig. Level changes,
 * trap-disable and enemy-destroyed events advance the machine, and Ending frees digging and flags
 * the cutscene finished once dialogue ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActorGameTutorialLevel2Controller : ActorOld, ActorOld.IGroundDig
{
    public class States : State
    {
        #region IDs
        public static readonly int None = 0;
        public static readonly int Starting = 1;
        public static readonly int Waiting = 2;
        public static readonly int WaitDigTrap = 3;
        public static readonly int TapDig = 4;
        public static readonly int TapDigTrapDisable = 5;
        public static readonly int WaitDialogueHide = 6;
        public static readonly int WaitEnemyEncounter = 7;
        public static readonly int TapDigEnemyKill = 8;
        public static readonly int WaitEnemyKill = 9;
        public static readonly int Ending = 10;
        #endregion

        public States(Role role) : base(role) { }
    }

    public override Role Type { get { return Role.GameTutorialLevel2Controller; } }
    public override int GetStateID(int stateId) { return states.GetStateID(stateId); }

    private CutsceneGameTutorial mngr;
    private CutsceneGameTutorial.Settings settings;
    private States states;

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneGameTutorial;
        settings = mngr.Active as CutsceneGameTutorial.Settings;
        states = new States(Type);
        sm = new ActorStateMachine(this);
        base.Setup(null);
        // Digs are reported by location in every state, so OnLevelChange reacts whenever a watched
        // cell changes, regardless of the current state.
        Level.Instance.OnLevelChange.AddListener(OnLevelChange);
    }

    /// <summary>
    /// False until Ending, so before then only the cells CanDig names explicitly can be dug.
    /// </summary>
    private bool unconstrainedDig;
    private List<Coordinates> startingDiggable = new List<Coordinates>() { new Coordinates(4, 12), new Coordinates(5, 12)};
    private Coordinates playerFacingGas = new Coordinates(4, 10);
    private Coordinates underFallingTrapDisable = new Coordinates(0, 12);
    private Coordinates playerFacingEnemy = new Coordinates(1, 6);
    private Coordinates underFallingEnemyKill = new Coordinates(3, 7);
    private Coordinates underFallingMoveThrough = new Coordinates(3, 5);

    public bool CanDig(Ground g)
    {
        // In Starting only (4,12) and (5,12) pass, and in TapDig only tapCoord passes. For
        // example, digging (4,12) during TapDig with tapCoord (0,12) falls through to
        // unconstrainedDig and fails.
        if (IsCurrentState(States.Starting) && startingDiggable.Contains(g.Location)) return true;
        if (IsCurrentState(States.TapDig) && g.Location == tapCoord) return true;
        return unconstrainedDig;
    }

    private void OnLevelChange(Ground g, DigInitiator initiator)
    {
        // Digging (0,12) waits for the trap event. Digging (3,7) waits for the enemy kill. Digging
        // (3,5) advances the dialogue and ends the tutorial.
        if (g.Location == underFallingTrapDisable)
        {
            sm.SetState(States.TapDigTrapDisable);
        }
        else if(g.Location == underFallingEnemyKill)
        {
            sm.SetState(States.WaitEnemyKill);
        }
        else if(g.Location == underFallingMoveThrough)
        {
            mngr.Dialogue.InputEventRecieved();
            sm.SetState(States.Ending);
        }
    }

    public void OnTrapDisabled()
    {
        mngr.Dialogue.InputEventRecieved();
        sm.SetState(States.WaitDialogueHide);
        // The handler unsubscribes itself, so a later trap disable does not replay this step.
        TrapGround.TrapDisabled -= OnTrapDisabled;
    }

    public void OnEnemyDestroyed()
    {
        mngr.Dialogue.InputEventRecieved();
        // Frees movement and points the next tap at (3,5) after a 2-second pause; the
        // EnemyDestroyed subscription is removed so this runs once.
        Player.instance.externalMoveControllerConstraint = false;
        tapCoord = underFallingMoveThrough;
        Wait(2f, States.TapDig);
        Enemy.EnemyDestroyed -= OnEnemyDestroyed;
    }

    private float waitTime;
    private int afterWaitState = States.None;
    /// <summary>
    /// Stores a relative duration. The Waiting entry callback turns it into a deadline, and the
    /// tick then moves to nextState.
    /// </summary>
    private void Wait(float timeToWait, int nextState)
    {
        waitTime = timeToWait;
        afterWaitState = nextState;
        sm.SetState(States.Waiting);
    }

    Coordinates tapCoord = new Coordinates();
    protected override void SetupStateMachine()
    {
        sm.AddState(States.Starting, () => { }, () =>
        {
            // Triggers only when the player stands grounded on (4,10). The dialogue starts and
            // player movement is locked until the dialogue is hidden later.
            if(Player.instance.Location == playerFacingGas && Player.instance.IsGrounded)
            {
                mngr.Dialogue.StartDialogue();
                Player.instance.externalMoveControllerConstraint = true;
                sm.SetState(States.WaitDigTrap);
            }
        });

        sm.AddState(States.WaitDigTrap, () => { }, () =>
        {
            if (mngr.Dialogue.IsOnIndex(1))
            {
                tapCoord = underFallingTrapDisable;
                sm.SetState(States.TapDig);
            }
        });

        // Entry adds the current time, so Wait(2) called at time 10 sets a deadline of 12. The
        // first tick after 12 resets waitTime and enters the stored state.
        sm.AddState(States.Waiting, () => { waitTime += Time.time; }, () =>
        {
            if (waitTime < Time.time) { waitTime = 0f; sm.SetState(afterWaitState); }
        }, () => { });

        // Shared by the TapDig entry and exit callbacks, so the hand created on entry is destroyed
        // when the state is left.
        GameObject _hand = null;
        sm.AddState(States.TapDig, () =>
        {
            _hand = Instantiate(mngr.hand, tapCoord.ToPos(), Quaternion.identity);
            _hand.GetComponent<Animator>().SetTrigger(Strings.AnimatorParameters.Tap);
        }, () => { }, () =>
        {
            DestroyImmediate(_hand);
        });

        // Subscribes on entry; OnTrapDisabled removes the subscription when it fires.
        sm.AddState(States.TapDigTrapDisable, () =>
        {
            TrapGround.TrapDisabled += OnTrapDisabled;
        }, () => { }, () => { });

        sm.AddState(States.WaitDialogueHide, () => { }, () =>
        {
            if (mngr.Dialogue.IsHidden)
            {
                Player.instance.externalMoveControllerConstraint = false;
                sm.SetState(States.WaitEnemyEncounter);
            }
        });

        sm.AddState(States.WaitEnemyEncounter, () => { }, () =>
        {
            // Unlike Starting, this check does not require the player to be grounded.
            if(Player.instance.Location == playerFacingEnemy)
            {
                mngr.Dialogue.Unhide();
                Player.instance.externalMoveControllerConstraint = true;
                tapCoord = underFallingEnemyKill;
                Wait(2f, States.TapDig);
            }
        });

        // OnEnemyDestroyed removes this subscription when it runs.
        sm.AddState(States.WaitEnemyKill, () => { Enemy.EnemyDestroyed += OnEnemyDestroyed; }, () => { }, () => { });

        sm.AddState(States.Ending, () => 
        {
            // From here on CanDig allows every cell, since no state-specific rule applies in
            // Ending.
            unconstrainedDig = true;
        }, () =>
        {
            if(mngr.Dialogue.HasFinished)
                settings.HasFinished = true;
        });

        sm.AddState(States.None);
        sm.SetState(States.None);
    }

    public override void Go()
    {
        sm.SetState(States.Starting);
        base.Go();
    }

    public override void StateListener(ActorOld role)
    {
    }
}

public class ActorGameTutorialLevel3Controller : ActorOld, ActorOld.IGroundDig
{
    public class States : State
    {
        #region IDs
        public static readonly int None = 0;
        public static readonly int Starting = 1;
        public static readonly int Waiting = 2;
        public static readonly int WaitFallingBlockDialogue = 3;
        public static readonly int TapDig = 4;
        public static readonly int Ending = 5;
        #endregion

        public States(Role role) : base(role) { }
    }

    public override Role Type { get { return Role.GameTutorialLevel3Controller; } }
    public override int GetStateID(int stateId) { return states.GetStateID(stateId); }

    private CutsceneGameTutorial mngr;
    private CutsceneGameTutorial.Settings settings;
    private States states;

    Material _normalCatMat;

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneGameTutorial;
        settings = mngr.Active as CutsceneGameTutorial.Settings;
        states = new States(Type);
        sm = new ActorStateMachine(this);
        base.Setup(null);
        Level.Instance.OnLevelChange.AddListener(OnLevelChange);
    }

    /// <summary>
    /// Starting's entry sets this to false, so digging is free only before Go and again after
    /// TapDig or the (1,7) dig.
    /// </summary>
    private bool unconstrainedDig = true;
    Coordinates tapCoord = new Coordinates();
    public bool CanDig(Ground g)
    {
        // While digging is free, (0,12) stays blocked unless it is the tap target. After TapDig
        // ends with tapCoord (1,9), digging (0,12) fails and (1,9) or any other cell passes.
        if(unconstrainedDig && g.Location == new Coordinates(0, 12) && g.Location != tapCoord)
        {
            return false;
        }
        if (g.Location == tapCoord) return true;
        return unconstrainedDig;
    }

    private void OnLevelChange(Ground g, DigInitiator initiator)
    {
        // Digging (1,7) frees movement and digging and ends the tutorial, whichever state is
        // active.
        if (g.Location == new Coordinates(1, 7))
        {
            mngr.Dialogue.InputEventRecieved();
            Player.instance.externalMoveControllerConstraint = false;
            unconstrainedDig = true;
            sm.SetState(States.Ending);
        }
    }

    private float waitTime;
    private int afterWaitState = States.None;
    private void Wait(float timeToWait, int nextState)
    {
        waitTime = timeToWait;
        afterWaitState = nextState;
        sm.SetState(States.Waiting);
    }

    protected override void SetupStateMachine()
    {
        sm.AddState(States.Starting, () =>
        {
            unconstrainedDig = false;
        }, () =>
        {
            if(Player.instance.Location == new Coordinates(1, 11) && Player.instance.IsGrounded)
            {
                mngr.Dialogue.StartDialogue();
                Player.instance.externalMoveControllerConstraint = true;

                // If the mansion introduction has been played, dialogue entry 3 is replaced before
                // the player reaches it.
                if(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.MansionIntroMain, 0))
                {
                    mngr.Dialogue.SetText(3, "Let's finish this level.");
                }

                sm.SetState(States.WaitFallingBlockDialogue);
            }
        });

        sm.AddState(States.Waiting, () => { waitTime += Time.time; }, () =>
        {
            if (waitTime < Time.time) { waitTime = 0f; sm.SetState(afterWaitState); }
        }, () => { });

        sm.AddState(States.WaitFallingBlockDialogue, () => { }, () =>
        {
            if (mngr.Dialogue.IsOnIndex(1))
            {
                tapCoord = new Coordinates(1, 9);
                sm.SetState(States.TapDig);
            }
        });

        GameObject _hand = null;
        sm.AddState(States.TapDig, () =>
        {
            // Blocks free digging while the hand points, so only tapCoord can be dug; the exit
            // callback restores it.
            unconstrainedDig = false;
            _hand = Instantiate(mngr.hand, tapCoord.ToPos(), Quaternion.identity);
            _hand.GetComponent<Animator>().SetTrigger(Strings.AnimatorParameters.Tap);
        }, () => { }, () =>
        {
            DestroyImmediate(_hand);
            unconstrainedDig = true;
        });

        sm.AddState(States.Ending, () =>
        {

        }, () =>
        {
            if (mngr.Dialogue.HasFinished)
                settings.HasFinished = true;
        });

        sm.AddState(States.None);
        sm.SetState(States.None);
    }

    public override void Go()
    {
        sm.SetState(States.Starting);
        base.Go();
    }

    public override void StateListener(ActorOld role)
    {
    }
}
