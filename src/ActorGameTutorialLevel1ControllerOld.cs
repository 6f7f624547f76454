/*
 * Runs a scripted tap-and-swipe dig tutorial as a state machine. Setup creates the states and
 * machine, hooks the quest log input holders and subscribes to level changes. Go then enters
 * Starting, and states advance on dialogue index, player position and level events. CanDig is the
 * gate the level asks before a dig: in TapDig it lets through only the tap tile, and in SwipeDig
 * it tracks a right-to-left run of three tiles and digs them out itself. Once the quest log has
 * been shown and closed, unconstrainedDig lets every dig through. Setup must run before Go,
 * because Go uses the state machine that Setup creates.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Linq;
using System.Collections.Generic;


// For the level tutorial where the player uses tap and swipe to dig
public class ActorGameTutorialLevel1ControllerOld : ActorOld, ActorOld.IGroundDig {
    private CutsceneGameTutorial mngr;
    private CutsceneGameTutorial.Settings settings;



    private Coordinates[] initToDig = new Coordinates[] { new Coordinates(1, 13), new Coordinates(2, 13) };
    private Coordinates oneTileFall = new Coordinates(3, 12);
    private Coordinates fallingBlockFall = new Coordinates(5, 10);
    private Coordinates gasStop = new Coordinates(4, 8);
    private Coordinates enemyStop = new Coordinates(2, 4);
    private Coordinates dropEnemyBlock = new Coordinates(4, 6);



    /// <summary>
    /// Listed in swipe order, from swipeStart at x=5 down to swipeEnd at x=3, which matches the x
    /// check in CanDig.
    /// </summary>
    private List<Coordinates> swipeDigCoordinates = new List<Coordinates>() { new Coordinates(5, 8), new Coordinates(4, 8), new Coordinates(3, 8) };



    private States states;

    // Sprites to toggle question log button
    private Sprite questsButtonEnabledSprite;
    private Sprite questsButtonDisabledSprite;
    private SpriteState originalSpriteState;

    /// <summary>
    /// Set once a swipe completes; after that, CanDig in SwipeDig allows any tile and no longer
    /// tracks the chain.
    /// </summary>
    private bool swipeOut = false;

    private Coordinates tapGround = new Coordinates(2, 11);
    private Coordinates swipeStart = new Coordinates(5, 8);
    private Coordinates swipeEnd = new Coordinates(3, 8);

    /// <summary>
    /// The tiles of the swipe in progress, in the order they were reached; cleared whenever the
    /// chain breaks.
    /// </summary>
    private List<Ground> _swipeGround = new List<Ground>();

    public override ActorOld.Role Type { get { return Role.GameTutorialLevel1Controller; } }

    public override int GetStateID(int stateId) {
        return states.GetStateID(stateId);
    }





    public override void Setup(CutsceneOld scenario) {
        mngr = scenario as CutsceneGameTutorial;
        settings = mngr.Active as CutsceneGameTutorial.Settings;

        // The states are built before the machine, since GetStateID reads from them.
        states = new States(this.Type);


        this.sm = new ActorStateMachine(this);
        base.Setup(null);

        // Assign delegates to holders on questbook
        for (int i = 0; i < mngr.inputHolders.Count; i++) {
            var holder = mngr.inputHolders[i];

            holder.OnClick += OnHolderInput;
        }


        // Close log while tutorial is running
        originalSpriteState = mngr.regularQuestLog.spriteState;
        ToggleQuestsLogInteractivity(false);

        // Toggle flag that checks whether log's closed
        mngr.regularQuestLogClose.interactable = false;

        Level.Instance.OnLevelChange.AddListener(OnLevelChange);
    }



    private void ToggleQuestsLogInteractivity(bool enable) {
        // Because of sprite swap animation, proper sprites are not toggled
        // and log does not close when clicked
        // So swapping animator rig not possible => animate spritestate instead of swap
        if (!enable) {
            // The highlighted sprite is used as the disabled sprite, so the log keeps its active
            // look while it cannot be clicked.
            mngr.regularQuestLog.spriteState = new SpriteState() {
                highlightedSprite = originalSpriteState.highlightedSprite,
                pressedSprite = originalSpriteState.pressedSprite,
                disabledSprite = originalSpriteState.highlightedSprite
            };
        } else {
            mngr.regularQuestLog.spriteState = originalSpriteState;

        }


        mngr.regularQuestLog.interactable = enable;

    }

    /// <summary>
    /// Besides answering, this records the swipe chain and performs the swipe dig, so it has side
    /// effects on each call.
    /// </summary>
    public bool CanDig(Ground g) {

        if (IsCurrentState(States.TapDig)) {
            if (g.Location == tapGround) return true;
        }

        if(IsCurrentState(States.SwipeDig)) {
            if (swipeOut) return true;

            // startTime is set only when the start tile is not yet in the chain, so repeated calls
            // on (5,8) do not push the two-second window forward.
            if(g.Location == swipeStart) {
                if (!_swipeGround.Any(s => s.Location == g.Location))
                    startTime = Time.time;
                
            }
                

            if (swipeDigCoordinates.Contains(g.Location)) {
                // The chain continues only when the new tile is one step left of the last one.
                // With last (5,8) and new (4,8), 5 == 4+1, so it is kept. With last (5,8) and new
                // (3,8), the chain is cleared and restarts at (3,8).
                if (_swipeGround.Any() && !_swipeGround.Contains(g))
                    if(_swipeGround.Last().Location.x != g.Location.x + 1)
                        _swipeGround.Clear();
                

                if(!_swipeGround.Contains(g))
                    _swipeGround.Add(g);

            } else {
                _swipeGround.Clear();
            }


            // Completion needs all three tiles and arrival within 2 seconds of startTime. For
            // example, a start at 10.0 and an end at 11.5 passes because 11.5 < 12.0; any other
            // case clears the chain.
            if(g.Location ==  swipeEnd && !swipeOut) {
                if (_swipeGround.Count == 3) {
                    if (Time.time < startTime + 2f) {
                        swipeOut = true;
                        for (int i = 0; i < _swipeGround.Count; i++) {
                            // The tiles are dug here directly, because the return value stays
                            // false until unconstrainedDig is set.
                            Level.DigOut(_swipeGround[i], DigInitiator.Player);
                        }
                    } else {
                        _swipeGround.Clear();
                    }
                } else {
                    _swipeGround.Clear();
                }
            }
        }

        
        // In SwipeDig before completion this returns false, so the swipe tiles are not dug one at
        // a time.
        return unconstrainedDig;
    }

    private bool unconstrainedDig = false;
    private float startTime;

    private void OnLevelChange(Ground g, DigInitiator initiator) {
        // Digging the tap tile moves the tutorial on to waiting for the swipe landing.
        if (g.Location == tapGround) {
            sm.SetState(States.WaitSwipeLanding);
        }


        // Digging (3,8) counts only after the swipe completed; it then moves on to the chest
        // stage.
        if(g.Location == new Coordinates(3, 8) && swipeOut) {
            sm.SetState(States.WaitChestPickupStar);
        }



        if (swipeDigCoordinates.Contains(g.Location))
            Effects.Dig(g.Location.ToPos(), true);
    }

    /// <summary>
    /// Advances the dialogue and sets the player movement constraint. It then unsubscribes, so it
    /// reacts once to the subscription made on entering WaitChestPickupStar.
    /// </summary>
    public void OnChestPickup() {
        mngr.Dialogue.InputEventRecieved();
        Player.instance.externalMoveControllerConstraint = true;
        Chest.ChestCollected -= OnChestPickup;
    }

    public void OnQuestStarEarned() {
        sm.SetState(States.WaitShowQuestLog);
    }



    /// <summary>
    /// This always makes the log interactable, whatever toggle is; toggle only shows or hides the
    /// overlay and the first holder.
    /// </summary>
    private void ToggleOpenLog(bool toggle) {
        ToggleQuestsLogInteractivity(true);
        mngr.canvasElements.width.blocker.SetActive(toggle);
        mngr.canvasElements.width.darken.SetActive(toggle);
        mngr.inputHolders[0].gameObject.SetActive(toggle);
    }
    private void ToggleCloseLog(bool toggle) {
        // Question log close button alters isClosed flag after closing
        // => Must be interactable to search for close
        mngr.regularQuestLogClose.interactable = true;

        mngr.canvasElements.height.blocker.SetActive(toggle);
        mngr.canvasElements.height.darken.SetActive(toggle);
        mngr.inputHolders[1].gameObject.SetActive(toggle);
    }

    /// <summary>
    /// A click on a holder hides its own overlay, so the player moves to the next log step.
    /// </summary>
    internal void OnHolderInput(CutsceneInputEventHolder holder) {
        switch (holder.Type) {
            case CutsceneInputEventHolder.Types.OpenLog:
                ToggleOpenLog(false);
                break;
            case CutsceneInputEventHolder.Types.CloseLog:
                ToggleCloseLog(false);
                break;
        }
    }

    protected override void SetupStateMachine() {
        sm.AddState(States.Starting,
            () => { mngr.Dialogue.StartDialogue(); },
            () => {
                // The player can move only once the dialogue reaches index 1.
                if (mngr.Dialogue.IsOnIndex(1)) {
                    Player.instance.externalMoveControllerConstraint = false;
                    sm.SetState(States.TapDig);
                }
            }
        );

        // Shared through closures by TapDig and SwipeDig; each state's exit action destroys it.
        GameObject _hand = null;

        sm.AddState(States.TapDig,
            () => {
                _hand = GameObject.Instantiate(mngr.hand, tapGround.ToPos(), Quaternion.identity);
                _hand.GetComponent<Animator>().SetTrigger(Strings.AnimatorParameters.Tap);
            },
            () => {

            },
            () => {
                GameObject.DestroyImmediate(_hand);
            }
        );
        sm.AddState(States.WaitSwipeLanding,
            () => { },
            () => {
                // The swipe hint starts only when the player stands grounded at (5,9).
                if (Player.instance.Location == new Coordinates(5, 9) && Player.instance.IsGrounded)
                    sm.SetState(States.SwipeDig);
            }
        );

        Vector2 trg = Vector2.zero;

        sm.AddState(States.SwipeDig,
            () => {
                _hand = GameObject.Instantiate(mngr.hand, swipeStart.ToPos(), Quaternion.identity);
                _hand.GetComponent<Animator>().SetTrigger(Strings.AnimatorParameters.Swipe);
                trg = swipeEnd.ToPos();
            },
            () => {
                // Within 0.1 units of the swipe end, SwipeDig is set again. Meanwhile the hand
                // moves toward it at 2.5 units per second.
                if(Vector2.Distance(_hand.transform.position,trg) < 0.1f) {
                    sm.SetState(States.SwipeDig);
                }
                _hand.transform.position = Vector2.MoveTowards(_hand.transform.position, trg, Time.deltaTime * 2.5f);
            },
            () => {
                GameObject.DestroyImmediate(_hand);
            }
        );
        sm.AddState(States.WaitChestPickupStar,
            () => {
                Chest.ChestCollected += OnChestPickup;
            },
            () => {

            },
            () => {

            }
        );



        sm.AddState(States.WaitShowQuestLog,
            () => { },
            () => {
                if (mngr.Dialogue.IsOnIndex(2)) {
                    sm.SetState(States.ShowQuestLog);
                }
            }
        );

        sm.AddState(States.ShowQuestLog,
        () => {
            ToggleOpenLog(true);
        },
        () => {
            // At dialogue index 4 the close overlay appears, digging becomes unconstrained and
            // movement is freed.
            if (mngr.Dialogue.IsOnIndex(4)) {
                ToggleCloseLog(true);
                unconstrainedDig = true;
                Player.instance.externalMoveControllerConstraint = false;
                sm.SetState(States.Ending);
            }
        });

        sm.AddState(States.Ending,
            () => { },
            () => {
                // The tutorial reports completion through settings only after the whole dialogue
                // has finished.
                if (mngr.Dialogue.HasFinished) {
                    settings.HasFinished = true;
                }
            }
        );

        sm.AddState(States.None);

        // The machine idles in None until Go moves it to Starting.
        sm.SetState(States.None);
    }

    public override void Go() {
        sm.SetState(States.Starting);
        base.Go();
    }

    public override void StateListener(ActorOld role) {
    }

    public class States : ActorOld.State {
        public States(ActorOld.Role role) : base(role) { }

        /// <summary>
        /// None has no initializer, so as a static int it is 0.
        /// </summary>
        public static readonly int
            None,
            Starting = 1,
            TapDig = 2,
            WaitSwipeLanding = 3,
            SwipeDig = 4,
            WaitChestPickupStar = 5,
            WaitShowQuestLog = 6,
            ShowQuestLog = 7,
            WaitClose = 8,
            Ending = 9;
    }
}
