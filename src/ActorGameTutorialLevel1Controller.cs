/*
 * Runs a scripted tutorial level as a state machine. Dig events, the player's grid position,
 * whether the player is grounded and the dialogue index each move it between steps. Setup
 * subscribes to input holders and level changes, SetupStateMachine registers every step, and Go
 * enters the first step. The shared field tapGround picks where the tap hint appears and which
 * tile CanDig allows, so it is set before each move into TapDig. Player movement is locked at
 * checkpoints and freed again when the matching dialogue or dig completes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActorGameTutorialLevel1Controller : ActorOld, ActorOld.IGroundDig
{
	/// <summary>
	/// Assigned in Setup by casting the scenario; settings.HasFinished is set in the Ending step.
	/// </summary>
	CutsceneGameTutorial mngr;
	CutsceneGameTutorial.Settings settings;
	States states;

	/// <summary>
	/// Tiles the player must dig first. Each one is removed as it is dug, and once the list is
	/// empty the machine moves to FallOneTile.
	/// </summary>
	List<Coordinates> initToDig = new List<Coordinates>{new Coordinates(1, 13), new Coordinates(2, 13)};
	Coordinates oneTileFall = new Coordinates(3, 12);
	Coordinates fallingBlockFall = new Coordinates(5, 10);
	Coordinates releaseFallingBlockFall = new Coordinates(5, 8);
	Coordinates gasStop = new Coordinates(4, 8);
	Coordinates gasRelease = new Coordinates(1, 9);
	Coordinates enemyStop = new Coordinates(1, 4);
	Coordinates dropEnemyBlock = new Coordinates(4, 5);
	Coordinates underEnemy = new Coordinates(4, 3);
	Coordinates endStop = new Coordinates(4, 1);
	/// <summary>
	/// Starts as the first entry of initToDig. It is reassigned to a checkpoint tile before each
	/// move into TapDig.
	/// </summary>
	Coordinates tapGround = new Coordinates(1, 13);

	Sprite questsButtonEnabledSprite;
	Sprite questsButtonDisabledSprite;
	/// <summary>
	/// Captured in Setup so that enabling the quest log can restore the button's original sprites.
	/// </summary>
	SpriteState originalSpriteState;

	public override ActorOld.Role Type { get { return ActorOld.Role.GameTutorialLevel1Controller; } }

	public class States : ActorOld.State
	{
		public static readonly int None;

		public States(ActorOld.Role role) : base(role) { }
		public static readonly int Starting = 1;
		public static readonly int TapDig = 2;
		public static readonly int FallOneTile = 3;
		public static readonly int UseLadder = 4;
		public static readonly int UseBlockToFall = 5;
		public static readonly int DisableGas = 6;
		public static readonly int WaitTrapDisable = 7;
		public static readonly int WaitShowQuestLog = 8;
		public static readonly int ShowQuestLog = 9;
		public static readonly int CloseQuests = 9;
		public static readonly int KillEnemy = 10;
		public static readonly int WaitDropKillEnemy = 11;
		public static readonly int WaitEnd = 12;
		public static readonly int Ending = 13;
	}

	public override int GetStateID(int stateId)
	{
		return states.GetStateID(stateId);
	}

	/// <summary>
	/// Subscriptions are added here and nothing shown removes them, so Setup is meant to run once
	/// per actor.
	/// </summary>
	public override void Setup(CutsceneOld scenario)
	{
		mngr = scenario as CutsceneGameTutorial;
		settings = mngr.Active as CutsceneGameTutorial.Settings;
		states = new States(Type);
		sm = new ActorStateMachine(this);
		base.Setup(null);

		// Clicks on every input holder are routed to OnHolderInput, which tells them apart by
		// holder type.
		for (int i = 0; i < mngr.inputHolders.Count; i++)
		{
			CutsceneInputEventHolder holder = mngr.inputHolders[i];
			holder.OnClick += OnHolderInput;
		}

		originalSpriteState = mngr.regularQuestLog.spriteState;
		// The quest log starts non-interactive and its close button starts hidden; later dialogue
		// steps enable them.
		ToggleQuestsLogInteractivity(false);
		mngr.regularQuestLogClose.interactable = false;
		mngr.regularQuestLogClose.gameObject.SetActive(false);

		// Every dig is reported to OnLevelChange, which drives the dig-based transitions.
		Level.Instance.OnLevelChange.AddListener(OnLevelChange);
	}

	void ToggleQuestsLogInteractivity(bool enable)
	{
		if(!enable)
		{
			// While disabled, the button's disabledSprite is the highlighted sprite.
			mngr.regularQuestLog.spriteState = new SpriteState()
			{
				highlightedSprite = originalSpriteState.highlightedSprite,
				pressedSprite = originalSpriteState.pressedSprite,
				disabledSprite = originalSpriteState.highlightedSprite
			};
		}
		else
		{
			mngr.regularQuestLog.spriteState = originalSpriteState;
		}

		mngr.regularQuestLog.interactable = enable;
	}

	public bool CanDig(Ground g)
	{
		// Digging is allowed in only two cases: during TapDig on tapGround or any tile still in
		// initToDig, and during Ending on underEnemy. Every other tile or state returns false.
		if((IsCurrentState(States.TapDig) && (g.Location == tapGround || initToDig.Contains(g.Location)))
			|| (g.Location == underEnemy && IsCurrentState(States.Ending)))
			return true;
		return false;
	}

	/// <summary>
	/// The four checks are independent, and digs on any other tile change nothing here.
	/// </summary>
	void OnLevelChange(Ground g, DigInitiator initiator)
	{
		if(initToDig.Contains(g.Location))
		{
			initToDig.Remove(g.Location);
			// For example, digging (1,13) leaves [(2,13)], so the hint moves to (2,13) and TapDig
			// is entered again; digging that tile empties the list.
			if(initToDig.Any())
			{
				tapGround = initToDig[0];
				sm.SetState(States.TapDig);
			}
			else
			{
				sm.SetState(States.FallOneTile);
			}
		}

		if(g.Location == releaseFallingBlockFall)
		{
			Player.instance.externalMoveControllerConstraint = false;
			mngr.Dialogue.InputEventRecieved();
			sm.SetState(States.DisableGas);
		}

		if(g.Location == gasRelease)
		{
			// OnTrapDisabled unsubscribes itself, so one trap disable advances the dialogue only
			// once.
			TrapGround.TrapDisabled += OnTrapDisabled;
			sm.SetState(States.WaitTrapDisable);
		}

		if(g.Location == dropEnemyBlock)
		{
			Player.instance.externalMoveControllerConstraint = false;
			mngr.Dialogue.InputEventRecieved();
			sm.SetState(States.Ending);
		}
	}

	public void OnTrapDisabled()
	{
		TrapGround.TrapDisabled -= OnTrapDisabled;
		mngr.Dialogue.InputEventRecieved();
	}

	public void OnQuestStarEarned()
	{
		sm.SetState(States.WaitShowQuestLog);
	}

	/// <summary>
	/// The quest log is enabled whatever the flag is; the flag only shows or hides the overlay and
	/// the first input holder.
	/// </summary>
	void ToggleOpenLog(bool toggle)
	{
		ToggleQuestsLogInteractivity(true);
		mngr.canvasElements.width.blocker.SetActive(toggle);
		mngr.canvasElements.width.darken.SetActive(toggle);
		mngr.inputHolders[0].gameObject.SetActive(toggle);
	}

	void ToggleCloseLog(bool toggle)
	{
		mngr.regularQuestLogClose.interactable = true;
		mngr.canvasElements.height.blocker.SetActive(toggle);
		mngr.canvasElements.height.darken.SetActive(toggle);
		mngr.inputHolders[1].gameObject.SetActive(toggle);
	}

	/// <summary>
	/// Clicking an overlay hides it. Closing the log also reveals the real close button, which was
	/// hidden since Setup.
	/// </summary>
	internal void OnHolderInput(CutsceneInputEventHolder holder)
	{
		switch(holder.Type)
		{
			case CutsceneInputEventHolder.Types.OpenLog:
				ToggleOpenLog(false);
				break;
			case CutsceneInputEventHolder.Types.CloseLog:
				ToggleCloseLog(false);
				mngr.regularQuestLogClose.gameObject.SetActive(true);
				break;
		}
	}

	protected override void SetupStateMachine()
	{
		sm.AddState(States.Starting,
			()=>
			{
			    mngr.Dialogue.StartDialogue();
			},
			()=>
			{
				if(mngr.Dialogue.IsOnIndex(0))
				{
					sm.SetState(States.TapDig);
				}
			}
		);

		// Captured by the TapDig callbacks so that the hint created in the first one is destroyed
		// in the third.
		GameObject _hand = null;
		sm.AddState(States.TapDig,
			()=>
			{
				_hand = GameObject.Instantiate(mngr.hand, tapGround.ToPos(), Quaternion.identity) as GameObject;
				_hand.GetComponent<Animator>().SetTrigger(Strings.AnimatorParameters.Tap);
			},
			()=>
			{
			},
			()=>
			{
				GameObject.DestroyImmediate(_hand);
			}
		);

		sm.AddState(States.FallOneTile,
			()=>
			{
			},
			()=>
			{
				// The player must stand on the tile and be grounded, so passing through mid-fall
				// does not count.
				if(Player.instance.Location == oneTileFall && Player.instance.IsGrounded)
				{
					mngr.Dialogue.InputEventRecieved();
					Player.instance.externalMoveControllerConstraint = true;
					sm.SetState(States.UseLadder);
				}
			}
		);

		sm.AddState(States.UseLadder,
			()=>
			{
			},
			()=>
			{
				if(mngr.Dialogue.IsOnIndex(2))
				{
					Player.instance.externalMoveControllerConstraint = false;
					sm.SetState(States.UseBlockToFall);
				}
			}
		);

		sm.AddState(States.UseBlockToFall,
			()=>
			{
			},
			()=>
			{
				if(Player.instance.Location == fallingBlockFall && Player.instance.IsGrounded)
				{
					mngr.Dialogue.InputEventRecieved();
					Player.instance.externalMoveControllerConstraint = true;
					tapGround = releaseFallingBlockFall;
					sm.SetState(States.TapDig);
				}
			}
		);

		sm.AddState(States.DisableGas,
			()=>
			{
			},
			()=>
			{
				// Movement locks on arrival, but the step only moves to TapDig once the dialogue
				// reaches index 5.
				if(Player.instance.Location == gasStop && Player.instance.IsGrounded)
				{
					Player.instance.externalMoveControllerConstraint = true;
					if(mngr.Dialogue.IsOnIndex(5))
					{
						tapGround = gasRelease;
						sm.SetState(States.TapDig);
					}
				}
			}
		);

		sm.AddState(States.WaitTrapDisable,
			()=>
			{
			},
			()=>
			{
			},
			()=>
			{
			}
		);

		sm.AddState(States.WaitShowQuestLog,
			()=>
			{
			},
			()=>
			{
				if(mngr.Dialogue.IsOnIndex(7))
				{
					sm.SetState(States.ShowQuestLog);
				}
			}
		);

		sm.AddState(States.ShowQuestLog,
			()=>
			{
				ToggleOpenLog(true);
			},
			()=>
			{
				// At index 9 the close overlay is shown and movement is freed for the walk to the
				// enemy.
				if(mngr.Dialogue.IsOnIndex(9))
				{
					ToggleCloseLog(true);
					Player.instance.externalMoveControllerConstraint = false;
					sm.SetState(States.KillEnemy);
				}
			}
		);

		sm.AddState(States.KillEnemy,
			()=>
			{
			},
			()=>
			{
				if(Player.instance.Location == enemyStop && Player.instance.IsGrounded)
				{
					Player.instance.externalMoveControllerConstraint = true;
					sm.SetState(States.WaitDropKillEnemy);
				}
			}
		);

		sm.AddState(States.WaitDropKillEnemy,
			()=>
			{
				mngr.Dialogue.Unhide();
			},
			()=>
			{
				// Digging dropEnemyBlock is then caught by OnLevelChange, which frees movement and
				// enters Ending.
				if(mngr.Dialogue.IsOnIndex(11))
				{
					tapGround = dropEnemyBlock;
					sm.SetState(States.TapDig);
				}
			}
		);

		sm.AddState(States.WaitEnd,
			()=>
			{
			},
			()=>
			{
				if(Player.instance.Location == endStop && Player.instance.IsGrounded)
				{
					Player.instance.externalMoveControllerConstraint = true;
					mngr.Dialogue.Unhide();
					sm.SetState(States.Ending);
				}
			}
		);

		sm.AddState(States.Ending,
			()=>
			{
			},
			()=>
			{
				// Finishing is reported through the shared settings object rather than by changing
				// state.
				if(mngr.Dialogue.HasFinished)
				{
					settings.HasFinished = true;
				}
			}
		);

		// None is registered without callbacks and set as the initial state, so no step runs until
		// Go.
		sm.AddState(States.None);
		sm.SetState(States.None);
	}

	public override void Go()
	{
		// Starting is set before base.Go runs.
		sm.SetState(States.Starting);
		base.Go();
	}

	public override void StateListener(ActorOld role)
	{
	}
}
