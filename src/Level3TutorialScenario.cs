/*
 * Drives the level-3 tutorial through a state machine. It opens on a story panel, and a tap on the
 * dark background moves on to the first of two dig steps. A step may wait for the player to stand
 * grounded on a given cell. It then highlights the target ground and stops time until that ground
 * is dug, after which the next step or Complete follows.
 */
using Gamelogic.Extensions;

public class Level3TutorialScenario : GameTutorialScenario
{
    private const int NEVER_DIG_ROW = 6;

    private Ground[] groundToDig;
    private int currentDigIndex;

    #region State Stuff

    private enum State
    {
        WaitingForStart,
        SpecialStory,
        WaitingForPlayer,
        WaitingForDig,
        Complete
    }
    /// <summary>
    /// Step 0 has no stand position, so after the story it goes straight to highlighting. Step 1
    /// waits for the player at (5, 8) before highlighting (3, 9).
    /// </summary>
    private readonly Tuple<Coordinates?, Coordinates>[] playerLocationDigLocationArray = new Tuple<Coordinates?, Coordinates>[]
    {
        new Tuple<Coordinates?, Coordinates>(null, new Coordinates(2, 8)),
        new Tuple<Coordinates?, Coordinates>(new Coordinates(5, 8), new Coordinates(3, 9))
    };

    private readonly StateMachine<State> sMachine = new StateMachine<State>();

    #endregion

    #region Setup
    public Level3TutorialScenario()
    {
        Level.Instance.OnLevelChange.AddListener(LevelChanged);

        groundToDig = new Ground[playerLocationDigLocationArray.Length];
        for (int i = 0; i < groundToDig.Length; i++)
        {
            groundToDig[i] = Level.Ground(playerLocationDigLocationArray[i].second);
        }

        SetUpStates();
    }

    public void LevelChanged(Ground diggedOut, DigInitiator initiator)
    {
        // The state is not checked here; only the bound test keeps the groundToDig index valid
        // once the index reaches 2.
        if (currentDigIndex < groundToDig.Length && diggedOut == groundToDig[currentDigIndex])
        {
            ++currentDigIndex;
            sMachine.CurrentState = currentDigIndex < groundToDig.Length ? State.WaitingForPlayer : State.Complete;
        }
    }

    public override void Update()
    {
        base.Update();
        sMachine.Update();
    }

    public override void DarkBackgroundTap()
    {
        if (sMachine.CurrentState == State.SpecialStory)
        {
            sMachine.CurrentState = State.WaitingForPlayer;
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

        // Shared by the enter and update lambdas below: enter stores the step's stand cell, and
        // update compares the player's location with it.
        Coordinates targetPlayerLocation = default(Coordinates);
        sMachine.AddState(State.WaitingForPlayer, () =>
        {
            Coordinates? c = playerLocationDigLocationArray[currentDigIndex].first;
            if (c == null)
            {
                sMachine.CurrentState = State.WaitingForDig;
            }
            else
            {
                targetPlayerLocation = c.Value;
            }
        }, () =>
        {
            if (Player.instance.Location == targetPlayerLocation && Player.instance.IsGrounded)
            {
                sMachine.CurrentState = State.WaitingForDig;
            }
        });

        // The third lambda undoes the highlight and TimeStop(true) when LevelChanged moves on to
        // WaitingForPlayer or Complete.
        sMachine.AddState(State.WaitingForDig, () =>
        {
            GameTutorialManager.ShowInverseHighlight(playerLocationDigLocationArray[currentDigIndex].second);
            GameTutorialManager.TimeStop(true);
        }, () => { }, () =>
        {
            GameTutorialManager.HideInverseHighlight();
            GameTutorialManager.TimeStop(false);
        });

        sMachine.AddState(State.Complete);
        sMachine.CurrentState = State.SpecialStory;
    }
		#endregion
		
    /// <summary>
    /// While steps remain, rows with y below 6 are open and other ground is open only as the
    /// highlighted target. After both digs, every row except row 6 is open.
    /// </summary>
    public override bool CanDig(Ground g)
    {
        if (currentDigIndex < groundToDig.Length)
        {
            if (g.Location.y < NEVER_DIG_ROW)
            {
                return true;
            }

            return ((g == groundToDig[currentDigIndex]) && (sMachine.CurrentState == State.WaitingForDig));
        }
        else
        {
            return (g.Location.y != NEVER_DIG_ROW);
        }
    }

    public override bool CanUsePowerUp(PowerUpType type)
    {
        return false;
    }
}
