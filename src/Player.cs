/*
 * Drives the player character: Awake builds the climbing and ground-smashing components and the
 * accessory carrier, and Start adds the shield component and the main state machine. FixedUpdate
 * ticks those components only while the player is alive, and Update ticks a state machine that
 * moves between walking, idle, falling, climbing, gate entry and many death sequences. Physics
 * callbacks feed in from outside: moving ground can squash the player, an enemy is pushed away
 * when a hammer or shield is carried and otherwise starts a death, and a projectile gets its own
 * OnHit call. Most deaths pass through OnDeath, which clears the game-started flag, drops the
 * accessory and picks a death state whose callbacks animate until GameLost calls
 * GameManager.FinishGame.
 */
using Gamelogic.Extensions;
using UnityEngine;

public class Player : PatrollingCharacter, IShieldedCharacter, IClimbingCharacter, IGroundSmashingCharacter, Accessory.IOwner 
{
	/// <summary>
	/// Assigned in Awake, so the most recently woken Player is the one it holds.
	/// </summary>
	public static Player instance;

	/// <summary>
	/// Shown only while in the Climbing state; the main animator is hidden for that time.
	/// </summary>
	public Animator ladderAnimator;
	/// <summary>
	/// Replaces the main animator for squash deaths and is positioned under the squashing ground.
	/// </summary>
	public Animator squashedAnimator;
	
	public ClimbingCharacterComponent.Settings climbingSettings;
	public GroundSmashingCharacterComponent.Settings groundSmashingSettings;
	
	/// <summary>
	/// Taken from the model in Initialize and applied to ToLeft in Start; the player faces left
	/// unless the model says otherwise.
	/// </summary>
	private bool _startingLeft = true;
	/// <summary>
	/// Forwarded to the main animator when the Climbing state exits while the player is still
	/// stunned.
	/// </summary>
	internal int stunType;
	/// <summary>
	/// IsStunned compares this value with Time.time, so a negative start value keeps the player
	/// unstunned from the first frame.
	/// </summary>
	internal float stunEndTime = -20.0f; //Basicaly this is enough time, one per start will never work
	/// <summary>
	/// Set by Squashed when the squashing ground is a RollingGround, and read by the rolling-squash
	/// state and OnRollingStart.
	/// </summary>
	internal RollingGround rollingGround;
	internal FallingGround fallingGround;

	/// <summary>
	/// Set only in the bridge-squash branches of Squashed; WasSquashedOnBridgeBy and the
	/// SquashedOnBridge state depend on it being non-null.
	/// </summary>
	private SuspendedBridgeFollow bridgeFollower;
	private DeathType currentDeath;
	private GameObject rollingPlayerInstance;

	/// <summary>
	/// Set when fireworks go off during a climb, so the effect is replayed by FireworksGoOff when
	/// the Climbing state exits.
	/// </summary>
	private bool fireworksWentOff = false;

	/// <summary>
	/// Target point 0.5 units from the main animator, set when SquashedByPushing is entered; the
	/// animator slides toward it.
	/// </summary>
	private Vector3 wallDistance;
	/// <summary>
	/// Direction the horizontally moving ground came from; it decides which way the squashed body
	/// is pushed and offset.
	/// </summary>
	private Direction pushedFrom;

	internal bool isClimbingLadder;
	internal bool isCelebrating;
	internal EndGameGate enteringGate;

	private Enemy myKiller;
	/// <summary>
	/// Grid row where the current fall began. Landing more than one row lower kills the player: a
	/// fall from 5 to 3 drops 2 and is fatal, while 5 to 4 is not.
	/// </summary>
	private int fallStartY;

    private Ladder.ClimbTypes _climbType;
	/// <summary>
	/// Copy of climbSpeed taken in Awake. Rope climbing scales the shared settings value, so the
	/// Climbing exit restores it from here.
	/// </summary>
	private float defaultClimbSpeed;

	/// <summary>
	/// While non-null, IsGrounded is true and GroundY follows the bottom of this ground.
	/// </summary>
	internal MovingGround squashSource;

	/// <summary>
	/// Together with isPushingEnemy, this allows only one enemy to be pushed at a time;
	/// PushEnemyBack clears both when it finishes.
	/// </summary>
	internal Enemy pushedEnemy;
	internal bool isPushingEnemy;

    public ShieldedCharacterComponent ShieldComponent { get; private set; }
    public ClimbingCharacterComponent ClimbingComponent { get; private set; }
    public GroundSmashingCharacterComponent GroundSmashingComponent { get; set; }

	public Accessory.Settings[] accessoryCarryingSettings; // Settings used for carrying accessory on lvl
	
	/// <summary>
	/// States are registered in SetUpMainStateMachine from Start; Update ticks the machine once per
	/// frame.
	/// </summary>
	private StateMachine<States> sMachine = new StateMachine<Player.States>();
	public enum States
	{
		//Main state machine
		Walking,
		Idle,
		Falling,
		Climbing,
		EnteringGate,
		Rumble,
		DeathByGas, DeathByPoisioning,
		Squashed, SquashedByRollingGround, SquashedOnBridge, SquashedByPushing,
		ShotDown,
		GameLost, NonExisting,
		SmashingGround
	}
	
	public override void Initialize(Model.Object myModel)
	{
		base.Initialize(myModel);
		
		// A toRight value of zero means the player starts facing left; Start applies it after the
		// state machine exists.
		_startingLeft = (myModel as Model.Player).toRight == 0;
	}
	
	void Awake()
	{
		instance = this;

		ClimbingComponent = new ClimbingCharacterComponent(this, climbingSettings);
		// Taken before any rope climb can scale climbSpeed.
		defaultClimbSpeed = climbingSettings.climbSpeed;
		GroundSmashingComponent = new GroundSmashingCharacterComponent(this, groundSmashingSettings);

		Carrying = new Accessory.Carrier(this);
	}
	
	internal override void Start()
	{
		base.Start();

        // Created in Start rather than Awake, so the shield component is not available to other
        // objects' Awake calls.
        ShieldComponent = new ShieldedCharacterComponent(this);

		SetUpMainStateMachine();
		
		ToLeft = _startingLeft;
	}

	internal override void FixedUpdate()
	{
		// Components stop updating once the player is dead; the base physics step still runs.
		if (!IsDead)
		{
			ShieldComponent.Update();
			ClimbingComponent.Update();
			GroundSmashingComponent.Update();
		}

		base.FixedUpdate();
	}

	void Update()
	{
		sMachine.Update();
	}
	
	public override void UpdatePosition(Vector3 newPos)
	{
		base.UpdatePosition(newPos);

		// After any external move, the player is forced into Falling so that landing is checked
		// again from the new row, and Falling's enter records that row as the start.
		sMachine.CurrentState = Player.States.Falling;
	}
		
	public void OnCollisionEnter2D(Collision2D collision)
	{
		if (IsDead) return;

		// Squash checks run even before the game starts, unlike the projectile and enemy checks
		// below.
		if (collision.collider.CompareTag("Ground")) 
		{
			MovingGround mg = collision.collider.GetComponent<MovingGround>();

			// Ground with positive vertical speed that touches the player above its transform
			// position squashes it.
			if (mg.VerticalSpeed > 0 && collision.contacts[0].point.y > transform.position.y)
			{
				Squashed(mg);
			}
			else if (mg.IsMovingHorizontaly) {
				// Horizontally moving ground squashes only when it is on the player's row or
				// higher; pushedFrom records its direction for the push-back animation.
				if (mg.Location.y >= Location.y) {
					pushedFrom = mg.IsMovingInDirection(Direction.Left) ? Direction.Left : Direction.Right;
					Squashed(mg);
				}
			}
		}

		// OnDeath clears DidGameStart, so projectile and enemy contacts are also ignored after
		// death.
		if (!GameManager.instance.DidGameStart) return;

		if (collision.collider.CompareTag("Projectile")) {
			collision.collider.GetComponent<Projectile>().OnHit(this);
			return;
		}

		if (collision.collider.CompareTag("Enemy"))
		{
			// The hammer takes priority over the shield. The hammer push is slower (2.5) and flips
			// the enemy, while the shield push is fast (7) and uses up the shield.
			if (Carrying.ItemIs(Accessory.Type.Hammer)) {
				PushTheEnemy(collision.collider.GetComponent<Enemy>(), Strings.AnimatorParameters.Smash, 0.5f, 2.5f, true);
				return;
			}
			if (ShouldShield) {
				PushTheEnemy(collision.collider.GetComponent<Enemy>(), Strings.AnimatorParameters.Push, 0.5f, 7.0f);
				DeactivateAccessory();
				return;
			}
			// The killer is stored for the Rumble state, which hides it during the fight cloud and
			// places it again on exit.
			myKiller = collision.collider.GetComponent<Enemy>();
			OnDeath(DeathType.Enemy);
		}
	}
	
	public void OnTriggerEnter2D(Collider2D collision)
	{
		if (!GameManager.instance.DidGameStart) return;
		
		// Pick-ups are handled through the same IAreaEffect entry call, but only "Area Effect"
		// objects get an exit call.
		if (collision.CompareTag("Area Effect") || collision.CompareTag ("Pick Up"))
		{
			collision.GetComponent<IAreaEffect>().OnAreaEnter(this);
		}
	}

	public void OnTriggerExit2D(Collider2D coll)
	{
		if (coll.CompareTag("Area Effect")) 
		{
			coll.GetComponent<IAreaEffect>().OnAreaExit(this);
			return;
		}
	}

	internal void ActivateStun()
	{
		// The stun lasts five seconds, so a stun at t=12 keeps IsStunned true until t=17. The
		// accessory and the ladder are dropped straight away.
		stunEndTime = Time.time + 5.0f;
		DeactivateAccessory();

        ClimbingComponent.LeaveLadder();
    }

	internal override bool ShouldReposition
	{
		get
		{
			// Smashing blocks repositioning, and shield pushing forces it so that the shield
			// component can keep the player behind the pushed ground.
			if (GroundSmashingComponent.IsSmashing) return false;
			if (ShieldComponent.IsPushing) return true;

			return base.ShouldReposition;
		}
	}

	internal override void Reposition()
	{
		if (ShieldComponent.IsPushing) ShieldComponent.PositionBehindPushedGround();
		else base.Reposition();
	}

	internal override bool ShouldMove
	{
		get
		{
			// Movement stops near a gate, while stunned, on a ladder, while pushing with the
			// shield and while smashing.
			if (enteringGate != null || IsStunned || ClimbingComponent.IsOnLadder || ShieldComponent.IsPushing || GroundSmashingComponent.IsSmashing) return false;
			
			return base.ShouldMove;
		}
	}

	internal bool IsStunned
	{
		get
		{
			return stunEndTime > Time.time;
		}
	}

	internal override bool IsGrounded
	{
		get
		{
			// A ladder, a squashing ground and a smashing target all count as ground, which also
			// ends the Falling state.
			return ClimbingComponent.IsOnLadder || squashSource != null || GroundSmashingComponent.IsGrounded || base.IsGrounded;
		}
	}
	
	internal override float GroundY
	{
		get
		{
			// Checked in priority order. When squashed, the ground level is 0.15 below the
			// squashing ground's origin; when smashing, the smash component supplies it.
			if (ClimbingComponent.IsOnLadder) return transform.position.y;
			if (squashSource != null) return squashSource.transform.position.y - 0.15f;
			if (GroundSmashingComponent.IsGrounded) return GroundSmashingComponent.GroundY;

			return base.GroundY;
		}
	}

	internal bool WasSquashedOnBridgeBy(MovingGround g) {
		// True only after a bridge-squash branch set bridgeFollower and the given ground is the
		// one doing the squashing.
		return bridgeFollower != null && squashSource == g;
	}
	
	internal override void OnDeath(DeathType type)
	{
		// Later deaths are ignored once dead, except RollSquash, which may run again for each
		// rolling-ground model.
		if (IsDead && type != DeathType.RollSquash) return; //We can handle multiple rolling grounds squashes for all of its models
		DeactivateAccessory();
		GameManager.instance.DidGameStart = false; //This also indicates that player is dead
		base.OnDeath(type);
		currentDeath = type;
		
		ClimbingComponent.LeaveLadder();
		
		switch (type)
		{
		case DeathType.Fall:
		case DeathType.FireworksRocket:
		case DeathType.Punch:
			// These death types go straight to GameLost and play the dust, stars, ground-hit sound
			// and the animator's death trigger.
			sMachine.CurrentState = Player.States.GameLost;
			FallEffect(transform.position);
			mainAnimator.SetInteger("deathType", 0);
			mainAnimator.SetTrigger("death");
			GameAudio.Instance.PlayGroundHitSound();
			break;
		case DeathType.Fire:
			OnFireDeathStart();
			break;
		case DeathType.Gas:
		case DeathType.Drown:
			sMachine.CurrentState = Player.States.DeathByGas;
			break;
		case DeathType.Enemy:
			sMachine.CurrentState = Player.States.Rumble;
			break;
		case DeathType.SquashOnBridge:
			sMachine.CurrentState = Player.States.SquashedOnBridge;
			break;
		case DeathType.RollSquash:
			sMachine.CurrentState = Player.States.SquashedByRollingGround;
			break;
		case DeathType.Squash:
			sMachine.CurrentState = Player.States.Squashed;
			break;
		case DeathType.Shot:
			sMachine.CurrentState = Player.States.ShotDown;
			break;
		case DeathType.PushingGround:
			sMachine.CurrentState = Player.States.SquashedByPushing;
			break;
		default:
			Debug.LogError("Unhandled death type");
			break;
		}
		// Reported for every accepted death, including repeated RollSquash calls.
		AnalyticsManager.SendLevelFailed(ApplicationManager.Instance.selectedLevelIndex, type, Location);
		if (HintSystem.hintsEnabled) {
			AnalyticsManager.SendDiedWithHints(ApplicationManager.Instance.selectedLevelIndex);
		}
	}

	//Rolling Stuff
	private void OnRollingStart()
	{
		// The main sprite is hidden and a boulder model is spawned under the rolling ground's
		// graphics, so it moves with that ground. Its local offset reuses the prefab's own
		// position.
		GameObject r = GetComponent<Effects>().boulderModel;
		mainAnimator.gameObject.SetActive(false);

		Transform t = rollingGround.transform;

		GameObject g = (GameObject)Instantiate(r, t.position, Quaternion.identity);
		rollingPlayerInstance = g;
		g.transform.SetParent(rollingGround.myGraphics.transform);
		g.transform.localPosition = r.transform.position;
	}
	
	private void OnRollingStop()
	{
		// The boulder model is replaced by the squashed animator on the ground, which then tracks
		// the source's bottom every frame.
		Destroy(rollingPlayerInstance);
		SetSquashedAnimator(true);
		StartCoroutine("StickToBottomOfTheSquashSource");
	}

	private System.Collections.IEnumerator StickToBottomOfTheSquashSource()
	{
		// Keeps the squashed animator SquashOffset below the source each frame for as long as the
		// coroutine runs.
		while (true)
		{
			Vector3 pos = squashSource.transform.position;
			pos.y -= SquashOffset;
			squashedAnimator.transform.position = pos;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// One-time version of the tracking coroutine, used when the Squashed state exits after a
	/// rolling-ground bridge squash.
	/// </summary>
	private void OnGroundDrop()
	{
		SetSquashedAnimator(true);

		Vector2 pos = squashSource.transform.position;
		pos.y -= SquashOffset;
		squashedAnimator.transform.position = new Vector2(pos.x, pos.y);
	}

	//Player needs to be squashed closer to the ground, while it doesn't hurt him
	private float SquashOffset { get { return (squashSource is RollingGround ? 0.46f : 0.5f); } }
	//end rolling ground squashing
	
	private void FallEffect(Vector3 pos)
	{
		// Both effects are removed after two seconds; the stars appear 0.3 units above the impact
		// point.
		GameObject smoke = Instantiate(GetComponent<Effects>().fallDeathDust, pos, Quaternion.identity); //it's already running so it will last for a second
		GameObject stars = Instantiate(GetComponent<Effects>().drowsyStars, new Vector3(pos.x, pos.y + 0.3f, pos.z), Quaternion.identity);
		Destroy(smoke, 2.0f);
		Destroy(stars, 2.0f);
	}

	private void SetSquashedAnimator(bool isGrounded = false)
	{
		Vector3 pos = transform.position;
		// The body is kept within 0.15 units of the squashing ground, so a source at x=4 pulls a
		// player at x=4.3 back to 4.15. GroundY then places it 0.15 below the source.
		pos.x = Mathf.Clamp(pos.x, squashSource.transform.position.x - 0.15f, squashSource.transform.position.x + 0.15f);
		pos.y = GroundY;
		transform.position = pos;
		ladderAnimator.gameObject.SetActive(false);
		mainAnimator.gameObject.SetActive(false);
		squashedAnimator.gameObject.SetActive(true);
		// The bridge flag is only ever set true here; the SquashedOnBridge exit clears it.
		if (IsOnBridge)
		{
			squashedAnimator.SetBool("IsOnBridge", true);
		}
		if (isGrounded)
		{
			squashedAnimator.SetTrigger("IsOnGround");
		} else
		{
			squashedAnimator.SetTrigger("falling"); //even if it's fake fall
		}
	}

	internal void Poisoned(float poisonSpeed)
	{
		// isDying is set at once, but OnDeath with the Gas type runs only after poisonSpeed, which
		// is used as a delay in seconds.
		isDying = true;
		StartCoroutine(DieByPoision(poisonSpeed));
	}

	System.Collections.IEnumerator DieByPoision(float speed)
	{
		yield return new WaitForSeconds(speed);
		OnDeath(DeathType.Gas);
	}

	internal void FireworksGoOff()
	{
		// On a ladder, only the flag is set; the Climbing exit calls this method again once the
		// main animator is visible.
		if (ClimbingComponent.IsOnLadder)
		{
			fireworksWentOff = true;
		} else
		{
			mainAnimator.SetInteger("deathType", 10);
			mainAnimator.SetTrigger("death");
		}
	}

	internal void FireworksHitByRocket()
	{
		// On a ladder the rocket kills through OnDeath; otherwise only the animator's death
		// trigger fires. In both cases a death cloud is spawned at the sprite's x and the body's
		// y, and it lasts two seconds.
		if (ClimbingComponent.IsOnLadder)
		{
			ClimbingComponent.LeaveLadder();
			OnDeath(DeathType.FireworksRocket);
		} else
		{
			mainAnimator.SetInteger("deathType", 11);
			mainAnimator.SetTrigger("death");
		}
		
		GameObject explosion = Instantiate(GameReferences.Instance.deathCloudEffect);
		Vector3 pos = mainAnimator.transform.position;
		explosion.transform.position = new Vector3(pos.x, transform.position.y, pos.z);
		Destroy(explosion, 2f);
		mainAnimator.gameObject.SetActive(false);
	}
	
	private void Squashed(MovingGround squashedBy)
	{
		// Stored first because GroundY, SquashOffset and the death states all read squashSource.
		squashSource = squashedBy;
		
		if (squashedBy is RollingGround)
		{
			rollingGround = squashedBy as RollingGround;
			// A rolling ground on a bridge squashes in place when it is not moving sideways, and
			// rolls the player away when it is.
			if (IsOnBridge && !rollingGround.IsMovingHorizontaly)
			{
				bridgeFollower = rollingGround.onBridge;
				OnDeath(DeathType.SquashOnBridge);
			} else if (IsOnBridge && rollingGround.IsMovingHorizontaly)
			{
				StopAllBridgeComponentsFollowing();
				OnDeath(DeathType.RollSquash);
			}
			else if (squashSource.IsBeingPushed && !IsWalking)
			{
				OnDeath(DeathType.PushingGround);
			} else
			{
				OnDeath(DeathType.RollSquash);
			}
		}
		else if (squashSource is FallingGround)
		{
			fallingGround = squashSource as FallingGround;
			if (IsOnBridge)
			{
				bridgeFollower = fallingGround.onBridge;
				OnDeath(DeathType.SquashOnBridge);
			} else if (squashSource.IsMovingHorizontaly && !IsWalking) //if player can't stay on the ground
			{
				OnDeath(DeathType.PushingGround);
			} else
			{
				OnDeath(DeathType.Squash);
			}
		}
		// On a bridge with moving ground below, the squashed body follows the source until
		// GameLost.
		if (IsOnBridge) {
			if (SurroundingFields.below is MovingGround) {
				StartCoroutine(StickToSquashSourceBottom());
			}
		}
	}
	private System.Collections.IEnumerator StickToSquashSourceBottom()
	{
		// Stops at GameLost or when the source is destroyed.
		while (sMachine.CurrentState != States.GameLost) {
			if (squashSource == null) break;
			Vector2 pos = squashSource.transform.position;
			pos.y -= SquashOffset;
			squashedAnimator.transform.position = pos;
			yield return new WaitForEndOfFrame();
		}
	}
	private bool IsSquashedPushed {
		get {
			Vector3 pos = mainAnimator.transform.position;
			// True until the sprite passes wallDistance. When pushed from the left with the sprite
			// at x=3, the target is 2.5, so the push continues while x > 2.5.
			return (pushedFrom == Direction.Left) ? pos.x > wallDistance.x : pos.x < wallDistance.x;
		}
	}
	//end of squashing on the bridge
	

	private void SetIdleHammerPosition(bool onEnter = true, float offsetX = 0.0006f, float offsetY = 0.0006f)
	{
		// Entering Idle subtracts the offsets from the hammer's local position and the Idle exit
		// adds them back, except while the player is stunned.
		float offSetX = onEnter ? -offsetX : offsetX;
		float offSetY = onEnter ? -offsetY : offsetY;
        GameObject hammer = Carrying.Item.activeState.obj;
		Vector3 pos = hammer.transform.localPosition;
		pos.x += offSetX;
		pos.y += offSetY;
		hammer.transform.localPosition = pos;
	}

	private void SetUpMainStateMachine()
	{
		// Each AddState call takes the enter, per-frame update and optional exit callbacks in that
		// order.
		sMachine.AddState(States.Walking,
			() =>
			{
				mainAnimator.SetBool("moving", true);
			},
			() =>
			{
				if (!IsWalking)
				{
					// Transition priority is ladder, then airborne, then idle.
					if (ClimbingComponent.IsOnLadder) sMachine.CurrentState = Player.States.Climbing;
					else if (!IsGrounded) sMachine.CurrentState = Player.States.Falling;
					else sMachine.CurrentState = Player.States.Idle;
				}
			}
		);
		
		sMachine.AddState (States.Idle,
			() =>
			{
				mainAnimator.SetBool("moving", false);
				if (Carrying.ItemIs(Accessory.Type.Hammer))
				{
					SetIdleHammerPosition (true, 0.0006f, 0.0006f);
				}
			},
			() =>
		    {
				// A ladder is checked before the ground, because a ladder also counts as grounded.
				if (ClimbingComponent.IsOnLadder) 
				{
					sMachine.CurrentState = Player.States.Climbing;
					return;
				}
				
				if (!IsGrounded) 
				{
					sMachine.CurrentState = Player.States.Falling;
				} else if (IsWalking)
				{
					sMachine.CurrentState = Player.States.Walking;
				}
			},
			() =>
			{
				if (Carrying.ItemIs(Accessory.Type.Hammer) && !IsStunned)
				{
					SetIdleHammerPosition(false, 0.0006f, 0.0006f);
				}
			}
		);
		
		sMachine.AddState (Player.States.Falling, 
			() =>
		    {
				// The falling pose is skipped while stunned, but the fall height is still
				// recorded.
				if (!IsStunned)
				{
					mainAnimator.SetBool ("falling", true);
				}
				
				fallStartY = Location.y;
			},
			() =>
			{
				if (ClimbingComponent.IsOnLadder) {
					sMachine.CurrentState = Player.States.Climbing;
					return;
				}

				if (IsGrounded)
				{
					// A drop of more than one row, such as from 6 to 4, is fatal on landing.
					if (fallStartY - Location.y > 1)
					{
						OnDeath(DeathType.Fall);
						return;
					}
					
					if (ClimbingComponent.IsOnLadder)
					{
						sMachine.CurrentState = (IsWalking) ? Player.States.Walking : Player.States.Climbing;
						return;
					}
					
					sMachine.CurrentState = (IsWalking) ? Player.States.Walking : Player.States.Idle;
				}
			},
			() => 
			{
				// Reset on exit so that IsFreeFalling reads false outside a fall.
				fallStartY = 0;
				mainAnimator.SetBool("falling", false);
			}
		);
		
		sMachine.AddState (Player.States.Climbing,
			() => 
			{
				// Carrying the hammer onto a ladder stops any camera shake.
				if (Carrying.ItemIs(Accessory.Type.Hammer) && GameReferences.Instance.camera.IsShaking)
				{
					GameReferences.Instance.camera.IsShaking = false;
				}

				mainAnimator.gameObject.SetActive (false);
				ladderAnimator.gameObject.SetActive (true);
				
				ladderAnimator.SetBool ("up", IsClimbingUp);
				// Rope climbing enables layer 1 of the ladder animator and slows climbing to 60
				// percent, so a climbSpeed of 2.0 becomes 1.2 until the exit restores it.
				if (ClimbType == Ladder.ClimbTypes.Rope) 
				{
					ladderAnimator.SetLayerWeight(1, 1.0f);
					climbingSettings.climbSpeed *= 0.6f;
				}
				
				isClimbingLadder = true;
			},
			() =>
			{
				// Walking off the ladder is checked before leaving it.
				if (IsWalking) {
					sMachine.CurrentState = Player.States.Walking;
				} else if (!ClimbingComponent.IsOnLadder) {
					sMachine.CurrentState = Player.States.Idle;
				}
			},
			() => 
			{
				// Restores the main sprite and the default climb speed, and turns the hammer layer
				// back on when a hammer is carried.
				mainAnimator.gameObject.SetActive(true);
				ladderAnimator.SetLayerWeight(1, 0.0f);
				ladderAnimator.gameObject.SetActive(false);
				climbingSettings.climbSpeed = defaultClimbSpeed;
				if (Carrying.ItemIs(Accessory.Type.Hammer)) {
					mainAnimator.SetLayerWeight(1, 1.0f);
				}
				// A stun that began during the climb shows only once the main animator is visible
				// again.
				if (IsStunned){
					mainAnimator.SetBool("stunned", true);
					mainAnimator.SetInteger("stunType", stunType);
				}
				if (fireworksWentOff) {
					FireworksGoOff();
				}
				isClimbingLadder = false;
			}
		);

		SetUpEnteringGateState();
		SetUpRumbleFightState();

		sMachine.AddState(Player.States.DeathByGas, 
			() =>
			{
				mainAnimator.GetComponent<ModelSprites>().ChangeSpriteState(Sprites.State.Dead);
				// Uses the base grounding, so ladders, squash sources and smash targets do not end
				// the fall early. A death in the air falls first and then lands with dust and
				// sound.
				if (base.IsGrounded) {
					sMachine.CurrentState = States.GameLost;
					mainAnimator.SetInteger("deathType", 1);
					mainAnimator.SetTrigger("death");
				} else {
					mainAnimator.SetBool("falling", true);
				}
			},
			() =>
			{
				if (base.IsGrounded) {
					FallEffect(transform.position);
					sMachine.CurrentState = States.GameLost;
					mainAnimator.SetInteger("deathType", 2);
					mainAnimator.SetTrigger("death");
					GameAudio.Instance.PlayGroundHitSound();
				}
			}
		);

		// Captured by both callbacks below; the enter callback picks the value from the level's
		// area.
		int shotDeathType = 3;
		sMachine.AddState(Player.States.ShotDown, 
			() =>
			{
				shotDeathType = (Level.Instance.graphicsSet.area == Area.Type.Jurassic) ? 12 : 3;
				if (base.IsGrounded) {
                    sMachine.CurrentState = States.GameLost;
                    mainAnimator.SetTrigger("death");
					mainAnimator.SetInteger("deathType", shotDeathType);
				} else {
					 mainAnimator.SetBool("falling", true);
				}
			},
			() =>
			{
				if (base.IsGrounded) {
					FallEffect(transform.position);
					sMachine.CurrentState = States.GameLost;
					mainAnimator.SetTrigger("death");
					mainAnimator.SetInteger("deathType", shotDeathType);
					GameAudio.Instance.PlayGroundHitSound();
				}
			}
		);

		sMachine.AddState(Player.States.Squashed, 
			() =>
			{
				SetSquashedAnimator(false);
				GameReferences.Instance.camera.GetComponent<GameCamera>().IsShaking = false;
			},
			() =>
			{
				// Waits until the squashing ground stops falling before the game ends.
				if (!squashSource.IsFalling)
				{
					squashedAnimator.SetTrigger("IsOnGround");
					sMachine.CurrentState = States.GameLost;
				}
			},
			() =>
			{
				// After a rolling-ground bridge squash, the body is snapped under the source once
				// more before the ground pose.
				if (WasSquashedOnBridgeBy(rollingGround))
				{
					OnGroundDrop();
				}
				squashedAnimator.SetTrigger("IsOnGround");
			}
		);

		sMachine.AddState(Player.States.SquashedOnBridge, 
			() =>
			{
				SetSquashedAnimator(true);
			},
			() =>
			{
				// Moves on to Squashed only when the source has landed and the bridge follower is
				// disabled.
				if (!squashSource.IsFalling && !bridgeFollower.enabled)
				{
					sMachine.CurrentState = Player.States.Squashed;
				}
			},
			() =>
			{
				// Bridge following is switched off and the body switches to the falling pose as it
				// leaves the bridge.
				ToggleAllBridgeComponents(false);
				squashedAnimator.SetBool("IsOnBridge", false);
				squashedAnimator.SetTrigger("falling");
			}
		);
		
		sMachine.AddState(Player.States.SquashedByRollingGround, 
			() => 
			{
				OnRollingStart();
			},
			() =>
			{
				// Waits until the rolling ground is neither falling nor rolling.
				if (!rollingGround.IsFalling && !rollingGround.IsRolling)
				{
					OnRollingStop();
					sMachine.CurrentState = Player.States.GameLost;
				}
			}
		);

		sMachine.AddState(States.SquashedByPushing, 
			() =>
			{
				Vector3 pos = mainAnimator.transform.position;
				// The target lies 0.5 units toward the side the ground came from. At 5 units per
				// second the push-back takes about 0.1 seconds.
				float offset = (pushedFrom == Direction.Left) ? pos.x - 0.5f : pos.x + 0.5f;
				wallDistance = new Vector3(offset, pos.y, pos.z);
			},
			() =>
			{
				if (IsSquashedPushed)
				{
					mainAnimator.transform.position = Vector3.MoveTowards(mainAnimator.transform.position, wallDistance, Time.deltaTime * 5.0f); //Push him back
				} else {
					sMachine.CurrentState = Player.States.GameLost;
				}
			},
			() => 
			{
				// For falling ground, the squashed body is placed 0.2 units from the sprite: to
				// the right when pushed from the left, and to the left otherwise.
				if(squashSource is FallingGround)
				{
					mainAnimator.gameObject.SetActive(false);
					float charX = mainAnimator.transform.position.x;
					squashedAnimator.gameObject.SetActive(true);
					Vector3 pos = squashedAnimator.transform.position;
					pos.x = (pushedFrom == Direction.Left) ? charX + 0.2f : charX - 0.2f;
					squashedAnimator.transform.position = pos;
					squashedAnimator.SetTrigger("IsOnGround");
				} else
				{
					SetSquashedAnimator(true);
				}
			}
		);

		// Captured by the GameLost callbacks; the game finishes as a loss 1.5 seconds after entry,
		// and NonExisting is an empty final state.
		float endTime = 0.0f;
		sMachine.AddState(States.GameLost, 
			() =>
			{
				endTime = Time.time + 1.5f;
			},
			() =>
			{
				if (Time.time > endTime)
				{
					GameManager.instance.FinishGame(false);
					sMachine.CurrentState = States.NonExisting;
				}
			});
		
		sMachine.AddState(States.NonExisting);
		
		// The machine starts in Walking; its update moves to Idle, Falling or Climbing on the
		// first tick if needed.
		sMachine.CurrentState = Player.States.Walking;
		// Seeds ReportState so that the first log appears only after a real change.
		debugPrevState = sMachine.CurrentState;
	}

	private void OnFireDeathStart()
	{
		// A grounded player runs scared before burning; an airborne one only fades its sprite and
		// then burns.
		if (IsGrounded) StartCoroutine(FireDeath());
		else StartCoroutine(FireDeathMaterialLerp(true));
	}

	System.Collections.IEnumerator FireDeath() 
	{
		float trgX = 1.0f;
		mainAnimator.SetTrigger ("scared");
		float t = Time.time + 0.3f;
		// The run heads up to one unit in the facing direction at 0.75 of horizontalSpeed for 0.3
		// seconds. With a speed of 2 it covers 0.45 units.
		float trg = mainAnimator.transform.position.x + ((ToLeft) ? -trgX : trgX);
		Vector3 pos = mainAnimator.transform.position;
		
		// Runs in parallel with end=false, so only this coroutine calls OnFireDeathEnd.
		StartCoroutine(FireDeathMaterialLerp(false));

		while (Time.time < t) 
		{
			pos.x = Mathf.MoveTowards(pos.x, trg, horizontalSpeed * Time.deltaTime * 0.75f);
			mainAnimator.transform.position = pos;
			yield return new WaitForEndOfFrame();
		}

		OnFireDeathEnd(pos);
	}

	System.Collections.IEnumerator FireDeathMaterialLerp(bool end = false) 
	{
		if (end) mainAnimator.SetTrigger ("scared");
		GameObject sprites;
		Material lerpFrom;
		Material lerpTo;
		float timer = 0.0f;
		float t = Time.time + 0.3f;
		// SPRITE
		sprites = mainAnimator.transform.GetComponent<ModelSprites>().activeSpriteState;
		lerpFrom = GetComponent<Effects>().materialLerpFrom;
		lerpTo = GetComponent<Effects>().materialLerpTo;
		// END SPRITE
		
		while (Time.time < t) 
		{
			timer += Time.deltaTime;
			// The blend is complete after 0.2 seconds and then holds for the rest of the
			// 0.3-second window.
			sprites.GetComponent<Renderer>().material.Lerp(lerpFrom, lerpTo, Mathf.Clamp(timer / 0.2f, 0.0f, 1.0f));
			yield return new WaitForEndOfFrame();
		}
		if (end) OnFireDeathEnd(mainAnimator.transform.position);
	}

	private void OnFireDeathEnd(Vector3 pos)
	{
		mainAnimator.gameObject.SetActive(false);

		GameObject fire = GetComponent<Effects>().playerFireDeath;
		fire.SetActive(true);
		ParticleSystem[] ffs = fire.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < ffs.Length; i++) ffs[i].Play();
		
		// The fire effect sits 0.1 units toward the facing side and is mirrored on x when the
		// player faces right.
		fire.transform.position = new Vector3(pos.x + ((ToLeft) ? -0.1f : 0.1f), fire.transform.position.y, fire.transform.position.z);
		Vector3 scl = fire.transform.localScale;
		
		scl.x = ToLeft ? scl.x : -scl.x;
		fire.transform.localScale = scl;

		// GameLost then waits its 1.5 seconds before finishing the game.
		sMachine.CurrentState = States.GameLost;
	}

	public bool IsNearGate
	{
		get
		{
			return enteringGate != null;
		}
	}

	public void EnterGate(EndGameGate gate)
	{
		// The gate reference also stops movement through ShouldMove and makes IsNearGate true.
		enteringGate = gate;
		sMachine.CurrentState = Player.States.EnteringGate;
	}
	
	void SetUpEnteringGateState() 
	{
		// A nested machine of two steps runs inside EnteringGate and always starts at
		// "celebrating".
		StateMachine<string> enteringGateStateMachine = new StateMachine<string>();
		
		enteringGateStateMachine.AddState("celebrating",
			() =>
			{
				DeactivateAccessory();
				isCelebrating = true;
				GameAudio.Instance.PlayLevelCompleteMusic();
				// Clearing the flag stops projectile and enemy contacts while the player
				// celebrates.
				GameManager.instance.DidGameStart = false;
				bool leftLooking = transform.position.x > enteringGate.transform.position.x;
				this.ToLeft = leftLooking;
				mainAnimator.SetTrigger ("celebrate");
				mainAnimator.SetBool("pickup", false);
			},
			() =>
			{
				// Moves on when layer 0 of the animator reaches its "Enter Gate" state.
				if (mainAnimator.GetCurrentAnimatorStateInfo(0).IsName("Enter Gate"))
				{
					enteringGateStateMachine.CurrentState = "entering";
				}
			}
		);
		//Enter Portal stuff
		GameObject sprites = null;
		// These locals are captured by both "entering" callbacks and are filled in on entry.
		Material lerpFrom = null;
		Material lerpTo = null;
		Vector3 srcScale = Vector3.zero;
		Vector3 trgScale = Vector3.zero;
		Vector3 srcPos = Vector3.zero;
		Vector3 trgPos = Vector3.zero;
		float timer = 0.0f;
		enteringGateStateMachine.AddState("entering", 
			() =>
			{
				bool leftLooking = transform.position.x > enteringGate.transform.position.x;
				sprites = mainAnimator.transform.GetComponent<ModelSprites>().activeSpriteState;
				lerpFrom = GetComponent<Effects>().materialLerpFrom;
				lerpTo = GetComponent<Effects>().materialLerpTo;
				srcScale = mainAnimator.transform.localScale;
				trgScale = srcScale * 0.8f;
				srcPos = transform.position;
				// The target is offset by half the gate sprite's extents on the side the player
				// approaches from.
				Vector3 size = enteringGate.SpriteRenderer.sprite.bounds.extents;
				Vector3 gPos = enteringGate.transform.position;
				float trgDel = (leftLooking) ? -size.x / 2.0f : size.x / 2.0f;
				trgPos = new Vector3(gPos.x + trgDel, gPos.y - size.y / 2.0f, gPos.z);
				trgPos.y = gPos.y = srcPos.y;
				mainAnimator.SetFloat("runMultiplier", 1.0f);
				enteringGate.SetGateForEnter(leftLooking);
				timer = 0.0f;
			}, 
			() => 
			{
				timer += Time.deltaTime;
				// Over 0.5 seconds the sprite fades, shrinks to 80 percent and slides to the
				// target. At full progress the game finishes as a win and the player stops
				// existing.
				float prg = Mathf.Clamp(timer / 0.5f, 0.0f, 1.0f);
				sprites.GetComponent<Renderer>().material.Lerp (lerpFrom, lerpTo, prg);
				mainAnimator.transform.localScale = Vector3.Lerp(srcScale, trgScale, prg);
				transform.position = Vector3.Lerp(srcPos, trgPos, prg);
				if (prg == 1.0f) 
				{
					sMachine.CurrentState = States.NonExisting;
					GameManager.instance.FinishGame(true);
					mainAnimator.gameObject.SetActive(false);
				}
			}
		);
		//End Enter Portal Stuff
		sMachine.AddState(Player.States.EnteringGate, enteringGateStateMachine, "celebrating");
	}

	void SetUpRumbleFightState()
	{
		// These values are shared by the Rumble callbacks through closure capture.
		float reappearTime = 0.0f;
		Vector3 pos = Vector3.zero;
		GameObject rumble = null; //Rumble cloud container

		sMachine.AddState(States.Rumble, 
			() =>
			{
				// The fight cloud hides both the player and its killer for at least 0.9 seconds.
				GameAudio.Instance.PlayRumble();

				pos = transform.position;
				rumble = (GameObject)Instantiate(GetComponent<Effects>().rumbleCloud, pos, Quaternion.identity);

				reappearTime = Time.time + 0.9f;
				mainAnimator.gameObject.SetActive(false);
				ladderAnimator.gameObject.SetActive(false);
				myKiller.mainAnimator.gameObject.SetActive(false);
			},
			() =>
			{
				// The cloud settles toward GroundY until the time runs out and it reaches the
				// ground. If the player is squashed during the fight, the squash path takes over
				// and the cloud is removed.
				if (rumble != null && (Time.time < reappearTime || !Mathf.Approximately(rumble.transform.position.y, GroundY)) && squashSource == null)
				{
					pos.y = Mathf.MoveTowards(pos.y, GroundY, horizontalSpeed * Time.deltaTime);
					rumble.transform.position = pos;
				} else if (squashSource != null)
				{
					Squashed(squashSource);
					DestroyRumbleCloud(rumble);
				}
				else
				{
					sMachine.CurrentState = States.GameLost;
				}
			}, 
			() =>
			{
				// The player reappears 0.3 units right of the cloud with the killer at the cloud's
				// position, facing the player.
				transform.position = pos + new Vector3(0.3f, 0.0f);
				mainAnimator.gameObject.SetActive(true);
				mainAnimator.SetTrigger("death");
				mainAnimator.SetInteger("deathType", 0);
				if (myKiller != null)
				{
					myKiller.transform.position = pos;
					myKiller.mainAnimator.gameObject.SetActive(true);
					myKiller.ToLeft = transform.position.x < myKiller.transform.position.x;
				}
				DestroyRumbleCloud(rumble);
			}
		);
	}
	
	private void DestroyRumbleCloud(GameObject rumble)
	{
		Destroy(rumble);
	}
	
	public bool ShouldShield
	{
		get
		{
			return Carrying.ItemIs(Accessory.Type.Shield);
		}
	}

	protected override BlockingManager.BlockedObjectType BlockedObjectType 
	{ 
		get 
		{
			// A carried shield changes how the blocking system classifies the player.
			return ShouldShield ? 
				BlockingManager.BlockedObjectType.ShieldedCharacter : 
				BlockingManager.BlockedObjectType.Character; 
		} 
	}

	internal override bool CanMoveRight 
	{
		get 
		{
			// A hammer allows movement into adjacent Thor ground. A shield allows movement while
			// pushing in the facing direction or into ground that can be pushed that way.
			if (ShouldSmash && ThorsGroundRight != null) return true;
			if (ShouldShield) {
				if (!ToLeft && ShieldComponent.IsPushing) return true;
				if (MovingGroundToRight != null && MovingGroundToRight.IsPushable(Orientation.Right)) return true;
			}
			
			return base.CanMoveRight;
		}
	}

	internal override bool CanMoveLeft 
	{
		get 
		{
			if (ShouldSmash && ThorsGroundLeft != null) return true;

			if (ShouldShield) 
			{
				if (ToLeft && ShieldComponent.IsPushing) return true;
				if (MovingGroundToLeft != null && MovingGroundToLeft.IsPushable(Orientation.Left)) return true;
			}
			
			return base.CanMoveLeft;
		}
	}

	internal override bool CanMove
	{
		get
		{
			// The external constraint overrides everything. With a shield or hammer, the player
			// can move if either side is open.
			if (externalMoveControllerConstraint) return false;
			
			if (ShouldShield || ShouldSmash)
			{
				return CanMoveLeft || CanMoveRight;
			}
			
			return base.CanMove;
		}
	}
	
	internal override bool IsWalking
	{
		get
		{
			// Climbing and shield pushing both count as walking, which keeps the state machine out
			// of Idle.
			return ClimbingComponent.IsWalking || ShieldComponent.IsPushing || base.IsWalking;
		}
	}
	
	internal bool IsFreeFalling
	{
		get
		{
			// Uses the same more-than-one-row rule as a landing in the Falling state.
			return fallStartY - Location.y > 1;
		}
	}

	public void HandleHit(Projectile p)
	{
		// The shield blocks only off the ladder, against non-piercing projectiles facing opposite
		// the player; a blocked hit plays a sound and skips Perform.
		if (Carrying.ItemIs(Accessory.Type.Shield) && !ClimbingComponent.IsOnLadder && !p.PiercesArmour && p.ToLeft != ToLeft)
		{
			if (p is Arrow || p is Axe || p is Bullet || p is Dart)
			{
				GameAudio.Instance.PlaySolidProjectileMetalHit();
			}
			else if (p is MagicBall)
			{
				GameAudio.Instance.PlayMagicProjectileHit1();
			}
			return;
		}
		
		// An unblocked hit plays a sound for its kind and then lets the projectile apply its
		// effect to the player.
		if (p is Arrow || p is Axe || p is StunProjectile || p is Bullet || p is Dart)
		{
			GameAudio.Instance.PlayArrowBodyHit();
		}
		else if (p is MagicBall || p is StunProjectileMagicBall)
		{
			GameAudio.Instance.PlayMagicProjectileHit1();
		}
		p.Perform(this);
	}

	//Settings for climbing ladders
	public bool ShouldStartClimbing
	{
		get
		{
			return !IsStunned;
		}
	}
	
	private bool IsClimbingUp
	{
		get
		{
			return ClimbingComponent.ClimbingTupleDirection == Ladder.ClimbDirection.Up;
		}
	}

	public Ladder.ClimbTypes ClimbType 
	{
		get 
		{
			return _climbType;
		}
		set 
		{
			_climbType = value;
		}
	}
	//end ladders

	//Shield stuff
	//Throw stuff
	public void ActivateThrowAnimation()
	{
		mainAnimator.SetTrigger("throw");
	}
	//end throw stuff

	private void PushTheEnemy(Enemy e, int animationTrigger, float offset = 0.5f, float pushSpeed = 2.5f, bool flip = false)
	{
		// A second enemy that arrives during a push is killed at once instead of being pushed.
		if (!isPushingEnemy)
		{
			isPushingEnemy = true;
			pushedEnemy = e;
			mainAnimator.SetTrigger(animationTrigger);
			StartCoroutine(PushEnemyBack(e, offset, pushSpeed, flip));
		} else //Double enemy collision? yup, I'll kill the new one
		{
			e.OnDeath(DeathType.Enemy);
		}
	}

	private System.Collections.IEnumerator PushEnemyBack(Enemy e, float offset, float pushSpeed, bool flip = false)
	{
		GameObject enemy = e.mainAnimator.gameObject;
		if (flip)
		{
			Vector3 teemo = enemy.transform.localScale;
			// With flip set, an enemy facing the other way is mirrored to face the same way as the
			// player.
			teemo.x = (e.ToLeft == ToLeft) ? teemo.x : -teemo.x;
			e.mainAnimator.transform.localScale = teemo;
		}
		float posX = ToLeft ? enemy.transform.position.x - offset : enemy.transform.position.x + offset;
		// The enemy component is disabled while it is slid offset units in the player's facing
		// direction. A shield push of 0.5 at 7 lasts about 0.07 seconds, and a hammer push at 2.5
		// lasts 0.2 seconds.
		e.enabled = false;
		
		e.mainAnimator.SetFloat("speed", 0f);
		
		Vector3 targetPos = new Vector3(posX, enemy.transform.position.y, enemy.transform.position.z);
		
		while (!Mathf.Approximately(enemy.transform.position.x, targetPos.x))
		{
			enemy.transform.position = Vector2.MoveTowards(enemy.transform.position, targetPos, Time.deltaTime * pushSpeed);
			yield return new WaitForEndOfFrame();
		}
		
		// The enemy is re-enabled before its death, and the push flags are cleared so that the
		// next enemy can be pushed.
		e.enabled = true;
		e.OnDeath(DeathType.Enemy);
		pushedEnemy = null;
		isPushingEnemy = false;
	}
	//end shield stuff

	//Hammer stuf
	public bool ShouldSmash
	{
		get
		{
			// A carried hammer counts only while ShouldMove is true, which in turn depends on not
			// already smashing.
			return Carrying.ItemIs(Accessory.Type.Hammer) && ShouldMove;
		}
	}

	public ThorHammerGround ThorsGroundLeft { get; private set; }
	public ThorHammerGround ThorsGroundRight { get; private set; }

	protected override void GetSurroundingFields()
	{
		base.GetSurroundingFields();

		// Thor ground to each side is cached with the other surrounding fields for CanMoveLeft and
		// CanMoveRight.
		ThorsGroundLeft = SurroundingFields.left as ThorHammerGround;
		ThorsGroundRight = SurroundingFields.right as ThorHammerGround;
	}

	public void ActivateSmashAnimation()
	{
		mainAnimator.SetTrigger("smash");
	}
    //Hammer stuff end

    /// <summary>
    /// From interface - Accessory.Owner
    /// </summary>
    public Accessory.Carrier Carrying { get; set; }
    
    /// <summary>
    /// From interface - Accessory.Owner
    /// </summary>
    public Accessory.Settings[] CarryingSettings { get { return accessoryCarryingSettings; } }

    /// <summary>
    /// From interface - Accessory.Owner
    /// </summary>
    public bool ShouldActivelyCarry { get { return !isClimbingLadder; } }

	private void DeactivateAccessory()
	{
        Carrying.Deactivate();
        // Clears animator layers 1 and 2, which the hammer and other accessories use.
        mainAnimator.SetLayerWeight(1, 0.0f);
		mainAnimator.SetLayerWeight(2, 0.0f);
	}

	//Debug only
	States debugPrevState;
	internal void ReportState(bool debugBreak = false)
	{
		// Logs only when the state has changed since the last call; debugBreak also pauses the
		// editor.
		if (debugPrevState == sMachine.CurrentState) return;
		debugPrevState = sMachine.CurrentState;
		Debug.Log("Player state is: " + System.Enum.GetName(typeof(Player.States), sMachine.CurrentState).ToUpper());
		if (debugBreak) Debug.Break();
	}
}
