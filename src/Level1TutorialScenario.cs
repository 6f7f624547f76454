/*
 * Runs the first tutorial level as a state machine. It waits for the player to reach a start cell
 * and shows a story step. Then, for each scripted step, it waits for the player to stand grounded
 * on a given cell and dig a given ground tile. Level-change events advance the step index only
 * when the expected tile is dug, and CanDig limits digging in the rows at or past a fixed row to
 * that tile until the script completes. Update must be called each frame to drive the machine, and
 * a tap on the dark background dismisses the story step.
 */
using Gamelogic.Extensions;



public class Level1TutorialScenario : GameTutorialScenario {
    /// <summary>
    /// Rows with y below this value can always be dug. Rows at or above it are limited to the
    /// current target. After completion, only this exact row stays blocked.
    /// </summary>
    private const int NEVER_DIG_ROW = 7;

    private Ground[] groundToDig;
    private int currentDigIndex;

    /// <summary>
    /// Each entry pairs the cell the player must stand on with the tile to dig. A null cell would
    /// send WaitingForPlayer straight to WaitingForDig. currentDigIndex selects the entry.
    /// </summary>
    private readonly Tuple<Coordinates?, Coordinates>[] playerLocationDigLocationArray = new Tuple<Coordinates?, Coordinates>[] {
        new Tuple<Coordinates?, Coordinates>(new Coordinates(3, 10), new Coordinates(2, 9)),
        new Tuple<Coordinates?, Coordinates>(new Coordinates(2, 9), new Coordinates(2, 8))
    };
    private readonly Coordinates startPlayerLocation = new Coordinates(1, 10);
    private Gamelogic.Extensions.StateMachine<Level1TutorialScenario.State> sMachine = new Gamelogic.Extensions.StateMachine<Level1TutorialScenario.State>();

    public Level1TutorialScenario() {
        Level.Instance.OnLevelChange.AddListener(new UnityEngine.Events.UnityAction<Ground, DigInitiator>(this.LevelChanged));

        // The ground tiles are looked up once here, so LevelChanged compares against these exact
        // instances.
        this.groundToDig = new Ground[this.playerLocationDigLocationArray.Length];
        for(int i = 0; i < this.groundToDig.Length; i++) {
            this.groundToDig[i] = Level.Ground(this.playerLocationDigLocationArray[i].second);
        }

        this.SetUpStates();
    }

    public void LevelChanged(Ground diggedOut, DigInitiator initiator) {
        // Only a dig of the current target counts. Trace: index 0 to 1 shows the story again, a
        // tap moves to WaitingForPlayer for entry 1, and digging (2,8) moves the index to 2, which
        // is Complete.
        if(this.currentDigIndex < this.groundToDig.Length && diggedOut == this.groundToDig[this.currentDigIndex]) {
            ++this.currentDigIndex;
            if(this.currentDigIndex == 1) {
                sMachine.CurrentState = State.SpecialStory;
            } else {
                sMachine.CurrentState = this.currentDigIndex >= this.groundToDig.Length ? State.Complete : State.WaitingForPlayer;
            }
        }
    }

    public override void Update() {
        base.Update();
        this.sMachine.Update();
    }

    public override void DarkBackgroundTap() {
        if(sMachine.CurrentState == State.SpecialStory) {
            sMachine.CurrentState = State.WaitingForPlayer;
        }
    }

    private void SetUpStates() {
        // The WaitingForPlayer enter and update lambdas both capture this local, so the target
        // cell persists between frames.
        Coordinates targetPlayerLocation = default(Coordinates);

        // Special Story
        this.sMachine.AddState(
            State.SpecialStory,
            () => {
                // The enter and exit actions both call NextSpecialState. Time stays stopped while
                // the story is shown and resumes on exit.
                GameTutorialManager.NextSpecialState();
                GameTutorialManager.TimeStop(true);
            },
            () => {
            },
            () => {
                GameTutorialManager.NextSpecialState();
                GameTutorialManager.TimeStop(false);
            });

        // Waiting for Player to Move
        this.sMachine.AddState(
            State.WaitingForPlayer,
            () => {
                // This reads currentDigIndex after LevelChanged has already advanced it, so it
                // targets the next step's cell. On the first pass the index is 0, giving (3,10).
                Coordinates? playerLocation = this.playerLocationDigLocationArray[this.currentDigIndex].first;
                if(!playerLocation.HasValue) {
                    sMachine.CurrentState = State.WaitingForDig;
                } else {
                    targetPlayerLocation = playerLocation.Value;
                }
            },
            () => {
                // The player must also be grounded, so passing through the cell while falling does
                // not count.
                if(Player.instance.Location == targetPlayerLocation && Player.instance.IsGrounded) {
                    sMachine.CurrentState = State.WaitingForDig;
                }
            });

        // Waiting for Dig
        this.sMachine.AddState(
            State.WaitingForDig,
            () => {
                // highlight tile
                GameTutorialManager.ShowInverseHighlight(this.playerLocationDigLocationArray[this.currentDigIndex].second);
                // Time stays stopped while the tile is highlighted. The exit action restarts it
                // once LevelChanged leaves this state.
                GameTutorialManager.TimeStop(true);
            },
            () => {
            },
            () => {
                // Remove highlight
                GameTutorialManager.HideInverseHighlight();
                GameTutorialManager.TimeStop(false);
            });

        // Complete
        this.sMachine.AddState(State.Complete);

        // Waiting to Start
        this.sMachine.AddState(State.WaitingForStart,
            () => {
            },
            () => {
                if(Player.instance.Location == this.startPlayerLocation) {
                    sMachine.CurrentState = State.SpecialStory;
                }
            });

        // This is the initial state. After this point, the machine moves only when Update calls
        // are made.
        this.sMachine.CurrentState = State.WaitingForStart;
    }

    public override bool CanDig(Ground g) {
        if(this.currentDigIndex < this.groundToDig.Length) {
            if(g.Location.y < NEVER_DIG_ROW) {
                return true;
            } else {
                return g == this.groundToDig[this.currentDigIndex] &&
                    sMachine.CurrentState == State.WaitingForDig;
            }
        } else {
            return g.Location.y != NEVER_DIG_ROW;
        }
    }

    public override bool CanUsePowerUp(PowerUpType type) {
        // No powerups during 1-1
        return false;
    }

    private enum State {
        WaitingForStart = 0,
        SpecialStory = 1,
        WaitingForPlayer = 2,
        WaitingForDig = 3,
        Complete = 4
    }
}
