/*
 * Runs the level-4 tutorial: a two-panel story, then three fixed cells to dig, then a walk to a
 * button spot, after which the gate row becomes diggable. A state machine tracks the phase.
 * DarkBackgroundTap advances the story, LevelChanged counts the three digs, and CanDig allows only
 * the ground that fits the current phase.
 */
using Gamelogic.Extensions;
using System.Linq;

public class Level4TutorialScenario : GameTutorialScenario
{
    private const int GATE_ROW = 8;
    private const int NEVER_DIG_ROW = 7;

    private Ground[] groundToDig;
    private int currentDigIndex;
    private int currentStoryIndex;

    #region State Stuff

    private enum State
    {
        SpecialStory,
        WaitForThreeGroundsDig,
        GateRowDig,
        WaitingForPlayer
    }

    /// <summary>
    /// Only these three are diggable in WaitForThreeGroundsDig; LevelChanged counts digs of any of
    /// them, in any order.
    /// </summary>
    private readonly Coordinates[] digToMakeWay = new Coordinates[]
    {
        new Coordinates(1, 10),
        new Coordinates(2, 10),
        new Coordinates(3, 10)
    };
    /// <summary>
    /// Standing grounded here after the three digs unlocks digging along GATE_ROW.
    /// </summary>
    private readonly Coordinates playerLocationForButtonPress = new Coordinates(0, 10);
    /// <summary>
    /// CanDig refuses this cell before any phase check.
    /// </summary>
    private readonly Coordinates groundBelowGateLocation = new Coordinates(4, 8);

    private readonly StateMachine<State> sMachine = new StateMachine<State>();

    #endregion

    #region Setup
    public Level4TutorialScenario()
    {
        Level.Instance.OnLevelChange.AddListener(LevelChanged);

        groundToDig = new Ground[digToMakeWay.Length];
        for (int i = 0; i < groundToDig.Length; i++)
        {
            groundToDig[i] = Level.Ground(digToMakeWay[i]);
        }

        SetUpStates();
    }

    public void LevelChanged(Ground g, DigInitiator initiator)
    {
        if (groundToDig.Any(x => g == x))
        {
            ++currentDigIndex;
            // The count 3 matches the length of digToMakeWay, so the walk phase starts after the
            // last of the three digs.
            if (currentDigIndex == 3)
            {
                sMachine.CurrentState = State.WaitingForPlayer;
            }
        }
    }

    public override void Update()
    {
        base.Update();
        sMachine.Update();
    }

    public override void DarkBackgroundTap()
    {
        // Entering SpecialStory shows the first panel. The first tap (index 1) shows a second
        // panel. The second tap (index 2) leaves the state, and its third lambda calls
        // NextSpecialState once more and restarts time.
        if (sMachine.CurrentState == State.SpecialStory)
        {
            ++currentStoryIndex;

            if (currentStoryIndex < 2)
            {
                GameTutorialManager.NextSpecialState();
            }
            else
            {
                sMachine.CurrentState = State.WaitForThreeGroundsDig;
            }
        }
    }

    private void SetUpStates()
    {
        sMachine.AddState(State.SpecialStory, () =>
        {
            GameTutorialManager.NextSpecialState();
            GameTutorialManager.TimeStop(true);
        }, () => { }, () =>
        {
            GameTutorialManager.NextSpecialState();
            GameTutorialManager.TimeStop(false);
        });

        sMachine.AddState(State.WaitingForPlayer, () => { }, () =>
        {
            if (Player.instance.Location == playerLocationForButtonPress && Player.instance.IsGrounded)
            {
                sMachine.CurrentState = State.GateRowDig;
            }
        });

        sMachine.AddState(State.WaitForThreeGroundsDig);
        sMachine.AddState(State.GateRowDig);
        sMachine.CurrentState = State.SpecialStory;
    }
    #endregion

    /// <summary>
    /// No ground is diggable during SpecialStory or WaitingForPlayer, because those states fall
    /// through to false.
    /// </summary>
    public override bool CanDig(Ground g)
    {
        if (g.Location == groundBelowGateLocation)
        {
            return false;
        }

        if (sMachine.CurrentState == State.WaitForThreeGroundsDig)
        {
            return digToMakeWay.Any(x => g.Location == x);
        }
        else if (sMachine.CurrentState == State.GateRowDig)
        {
            return g.Location.y == GATE_ROW;
        }

        return false;
    }

    public override bool CanUsePowerUp(PowerUpType type)
    {
        return false;
    }
}
