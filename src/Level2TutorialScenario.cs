/*
 * Runs the level-2 tutorial as a state machine over four dig steps. A step may first wait until
 * the player stands grounded on a given cell. It then highlights the target ground and stops time
 * until exactly that ground is dug. After the third dig the scenario waits for the player at a
 * story spot and shows a story panel. A tap on the dark background dismisses the panel, and the
 * last step follows.
 */
using System;
using Gamelogic.Extensions;
using UnityEngine;

public class Level2TutorialScenario : GameTutorialScenario
{
    /// <summary>
    /// While steps remain, ground with y below this is always diggable; once every step is done,
    /// only this row stays blocked.
    /// </summary>
    private const int NEVER_DIG_ROW = 7;

    private Ground[] groundToDig;
    private int currentDigIndex;
    private PatrollingEnemy enemy;

    #region State Stuff

    private enum State
    {
        WaitingForSpecialStory,
        SpecialStory,
        WaitingForPlayer,
        WaitingForDig,
        Complete
    }
    /// <summary>
    /// Indexed by currentDigIndex: first is where the player must stand, with null meaning no wait,
    /// and second is the ground to dig.
    /// </summary>
    private readonly Tuple<Coordinates?, Coordinates>[] playerLocationDigLocationArray = new Tuple<Coordinates?, Coordinates>[]
    {
        new Tuple<Coordinates?, Coordinates>(new Coordinates(3, 13), new Coordinates(3, 12)),
        new Tuple<Coordinates?, Coordinates>(new Coordinates(3, 12), new Coordinates(3, 9)),
        new Tuple<Coordinates?, Coordinates>(new Coordinates(3, 12), new Coordinates(3, 10)),
        new Tuple<Coordinates?, Coordinates>(new Coordinates(2, 9), new Coordinates(2, 8))
    };
    /// <summary>
    /// In step 2 the player must be in place and the patrolling enemy must also be off this cell.
    /// </summary>
    private readonly Coordinates notEnemyLocation = new Coordinates(3, 8);
    private readonly Coordinates specialStoryPlayerLocation = new Coordinates(3, 9);

    private readonly StateMachine<State> sMachine = new StateMachine<State>();

    #endregion

    #region Setup
    public Level2TutorialScenario()
    {
        Level.Instance.OnLevelChange.AddListener(LevelChanged);

        groundToDig = new Ground[playerLocationDigLocationArray.Length];
        for (int i = 0; i < groundToDig.Length; i++)
        {
            groundToDig[i] = Level.Ground(playerLocationDigLocationArray[i].second);
        }

        // Step 2 reads this enemy's location, so the scene must contain a PatrollingEnemy.
        enemy = UnityEngine.Object.FindObjectOfType<PatrollingEnemy>();

        SetUpStates();
    }

    public void LevelChanged(Ground diggedOut, DigInitiator initiator)
    {
        // Example: after the third dig the index is 3, so the story detour runs before step 3.
        // After the fourth dig the index is 4, which equals the array length, so the state becomes
        // Complete.
        if (sMachine.CurrentState == State.WaitingForDig && diggedOut == groundToDig[currentDigIndex])
        {
            ++currentDigIndex;
            if (currentDigIndex == 3)
            {
                sMachine.CurrentState = State.WaitingForSpecialStory;
            }
            else
            {
                sMachine.CurrentState = currentDigIndex < groundToDig.Length ? State.WaitingForPlayer : State.Complete;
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

        // Need closure
        Coordinates targetPlayerLocation = default(Coordinates);
        // Enter stores the step's stand cell in the captured local, or skips straight to
        // WaitingForDig when it is null. Update then polls until the player is grounded on that
        // cell.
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
                if (currentDigIndex == 2)
                {
                    if (enemy.Location != notEnemyLocation)
                    {
                        sMachine.CurrentState = State.WaitingForDig;
                    }
                }
                else
                {
                    sMachine.CurrentState = State.WaitingForDig;
                }
            }
        });

        // The third lambda undoes the highlight and the time stop, so leaving this state after a
        // dig restores normal play.
        sMachine.AddState(State.WaitingForDig, () =>
        {
            GameTutorialManager.ShowInverseHighlight(playerLocationDigLocationArray[currentDigIndex].second);
            GameTutorialManager.TimeStop(true);
        }, () => { }, () =>
        {
            GameTutorialManager.HideInverseHighlight();
            GameTutorialManager.TimeStop(false);
        });

        sMachine.AddState(State.WaitingForSpecialStory, null, () =>
        {
            if (Player.instance.Location == specialStoryPlayerLocation)
            {
                sMachine.CurrentState = State.SpecialStory;
            }
        });

        sMachine.AddState(State.Complete);
        sMachine.CurrentState = State.WaitingForPlayer;
    }
    #endregion

    /// <summary>
    /// Example: while steps remain, ground with y 5 is diggable at any time. Ground with y 9 is
    /// diggable only when it is the current target and the highlight is showing.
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
