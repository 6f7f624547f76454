/*
 * Drives a follower character along a tile grid toward its leader. Each Update first pops the head
 * of the shared Path list once the character has physically settled on CurrentPathStep. Outside
 * Idle and Falling it re-plans when the step is unreachable or the path is empty, then ticks the
 * state machine. FindPath runs an A*-style search over four-neighbour tiles, accepting standable
 * tiles, ladders and some air tiles for drops and ledge jumps. FindTargetLocation searches outward
 * from the leader for a nearby standable tile and can teleport there. Start must run before
 * Update, because it registers the states that sMachine.Update drives.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Gamelogic.Extensions;
using System.Linq;

public class PathfinderCharacterComponent : CharacterComponent
{
	#region Fields & Props
	
	/// <summary>
	/// Followed character; its Location is the planning goal in SetTarget and the search origin for
	/// BestLocationNearLeader and the Idle teleport.
	/// </summary>
	internal PatrollingCharacter Leader;
	/// <summary>
	/// Set only when the character implements IClimbingCharacter; otherwise it stays null, which
	/// IsOnLadder checks for.
	/// </summary>
	internal PathfinderClimbingCharacterComponent ClimbingComponent;
    internal IPathfinderCharacter dlgt;
	[Serializable]
	public class Settings
	{
		internal float acceleration = 5f;

		/// <summary>
		/// Spawned by ToggleAppear at both the old and new tile when FindTargetLocation teleports
		/// the character.
		/// </summary>
		public GameObject disappearEffect;
		
		[Header("Debugging")]
		public GameObject debugPathStepGraphics;

		public GameObject debugPathTargetFindGraphics;
	}

	internal Settings settings;
	private PathfinderDebug debugger;

    /// <summary>
    /// Animator "speed" read once at construction; entering Idle writes it back.
    /// </summary>
    private float walkSpeed;
    /// <summary>
    /// Climb speed from the climbing settings at construction; entering Idle writes it back into
    /// those settings.
    /// </summary>
    private float climbSpeed;

	/// <summary>
	/// Search node. g is cost from the start at 10 per step, h is the heuristic, f = g + h. parent
	/// links are walked back to rebuild the path, and walkable marks ground tiles for
	/// groundedPathSteps.
	/// </summary>
	private class PathStep {
        public Coordinates Location;
        public int g;
        public int h;
        public int f;
        public bool walkable;
        public PathStep parent;
        public PathStep(Coordinates coordinates) {
            Location = coordinates;
        }
    }

	/// <summary>
	/// Walkable tiles of the last path FindPath returned, excluding the start tile; cleared at the
	/// start of every search.
	/// </summary>
	private List<Coordinates> groundedPathSteps = new List<Coordinates>();
	/// <summary>
	/// Ordered tile list, start first. After SetPath, Path[0] is the character's own tile, which is
	/// popped once reached, so afterwards Path[0] is always the next tile to enter.
	/// </summary>
	internal List<Coordinates> Path = new List<Coordinates>();
	private Coordinates PathTarget;
	/// <summary>
	/// Tile currently being moved into. It equals Path[0] while Path has entries and falls back to
	/// the character's own location otherwise.
	/// </summary>
	internal Coordinates CurrentPathStep;

    internal enum States{
        Walking,
        Idle,
        Falling,
        Climbing,
        NonExistent }
    internal StateMachine<States> sMachine = new StateMachine<States>();
    #endregion
    /// <summary>
    /// The character must also be a PatrollingCharacter with a mainAnimator, since both are
    /// dereferenced here. A PathfinderDebug component is added to its GameObject and linked back to
    /// this instance.
    /// </summary>
    public PathfinderCharacterComponent(IPathfinderCharacter character, Settings settings, PatrollingCharacter leader)
	{
		this.dlgt = character;
		Character = character as PatrollingCharacter;
		this.Leader = leader;
		
		this.settings = settings;
		
		walkSpeed = Character.mainAnimator.GetFloat("speed");
		
		// Only climbing characters get a ClimbingComponent, and that component is cast to the
		// pathfinder variant so its settings can be read.
		var climbingChild = Character as IClimbingCharacter;
		if (climbingChild != null) {
			ClimbingComponent = climbingChild.ClimbingComponent as PathfinderClimbingCharacterComponent;
			climbSpeed = ClimbingComponent.settings.climbSpeed;
		}
		
		debugger = Character.gameObject.AddComponent<PathfinderDebug>();
		debugger.pathfinder = this;
    }

    #region Loop

	/// <summary>
	/// Registers the states and parks the machine in NonExistent until the game starts.
	/// </summary>
	public void Start()
	{
        SetUpStateMachine();
	}

	public void Update()
	{
		// Advancing first means the reachability check below already sees the new CurrentPathStep.
		if (ReachedPathStep)
		{
			SetNextPathStep();
		}

        // Idle re-plans on its own timer and Falling waits for landing, so only Walking, Climbing
        // and NonExistent re-plan every frame here.
        if (sMachine.CurrentState != States.Idle && sMachine.CurrentState != States.Falling) {
			if (!CanReachPathStep || !HasPath) {
				SetTarget();
			}
		}

        sMachine.Update();
	}

    #endregion

	#region Pathfinding Functions
	
	/// <summary>
	/// A*-style search. It returns an empty list when start equals end, the end tile isn't
	/// walkable, or the open list runs dry. Otherwise it returns start..end inclusive. debug draws
	/// the result through PathfinderDebug.
	/// </summary>
	internal List<Coordinates> FindPath(Coordinates start, Coordinates end, bool debug = false) {
        // Reset so groundedPathSteps describes only this search.
        groundedPathSteps.Clear();
        List<PathStep> openList = new List<PathStep>();
        List<PathStep> closedList = new List<PathStep>();
        List<Coordinates> path = new List<Coordinates>();

        PathStep initial = new PathStep(start);
        PathStep goal = new PathStep(end);

        if ((start.x == end.x && start.y == end.y) || !IsWalkable(goal.Location)) return path;

        initial.g = 0;
        // The start heuristic is Manhattan distance times 10, e.g. start (0,0), end (3,1) gives
        // 40. This differs from the diagonal formula used for neighbours below.
        initial.h = 10 * (Mathf.Abs(start.x - end.x) + Mathf.Abs(start.y - end.y));

        initial.f = initial.g + initial.h;
        PathStep curPathStep = initial;
        openList.Add(curPathStep);
      
        // Each pass closes the current node, scores its four neighbours, then moves to an open
        // node with the lowest f.
        while (openList.Count > 0) {
            List<int> possibleCostls=new List<int>();
            openList.Remove(curPathStep);
            closedList.Add(curPathStep);

            PathStep[] allSquares = {
                new PathStep(new Coordinates(curPathStep.Location.x, curPathStep.Location.y + 1)), //up
                new PathStep(new Coordinates(curPathStep.Location.x, curPathStep.Location.y - 1)), //down
                new PathStep(new Coordinates(curPathStep.Location.x - 1, curPathStep.Location.y)), //left
                new PathStep(new Coordinates(curPathStep.Location.x + 1, curPathStep.Location.y)), //right
            };

            foreach (PathStep onePathStep in allSquares) {
	            bool isGround = IsWalkable(onePathStep.Location);
	            // Air tiles are allowed only as drops or ledge steps from the current tile, and
	            // never above the character's own row unless part of a ladder. This keeps the
	            // search from climbing through air.
	            bool isAirGround = IsValidAirGround(onePathStep.Location, curPathStep.Location) && !IsInvalidAbove(onePathStep.Location, Character.Location);
	            if (!isGround && !isAirGround) continue;
	            if (closedList.Exists(x => x.Location == onePathStep.Location)) continue;
	            if (isGround) {
	                onePathStep.walkable = true;
	            }

	            // A new tile is opened with the current node as parent. A tile already open is
	            // re-parented only when the route through the current node costs less than its g.
	            if (!openList.Exists(x => x.Location == onePathStep.Location)) {
                    openList.Add(onePathStep);
                    onePathStep.parent = curPathStep;
                }else if (openList.Exists(x => x.Location == onePathStep.Location)){
                    int possiblecostf = 0;
                    possiblecostf = curPathStep.g + 10;
                    if (possiblecostf < onePathStep.g) {
                        onePathStep.parent = curPathStep;
                    }
                }

                //Calculate H and F  
                if (onePathStep.parent != null) onePathStep.g = onePathStep.parent.g + 10;
				
                // The neighbour heuristic is octile-style: 14 per diagonal plus 10 per straight
                // remainder. For dx=3, dy=1: 14*1 + 10*(3-1) = 34.
                int x = Mathf.Abs(onePathStep.Location.x - end.x);
                int y = Mathf.Abs(onePathStep.Location.y - end.y); ;

                if (x>y) {
                    onePathStep.h = 14*y+ 10 * (x - y);
                }
                else { 
                    onePathStep.h = 14 * x + 10 * (y - x);
                }
                onePathStep.f = onePathStep.g + onePathStep.h;
            }

            // Min is recomputed for every element. candidate ends as the last lowest-f node in
            // list order unless a lowest-f node is the goal, which returns at once.
            PathStep candidate = curPathStep;
            foreach (PathStep onePathStep in openList) {
                if (onePathStep.f == openList.Min(o => o.f)) {
                    candidate = onePathStep;
                    if (candidate.Location == end || closedList.Count == 0) {
                        PathStep current = candidate;
                        // Walks parents back until reaching the start, then appends the start
                        // itself. For start (0,0) and end (2,0) this collects (2,0),(1,0),(0,0),
                        // which Reverse turns into (0,0),(1,0),(2,0).
                        while (true) {
	                        if (current.walkable) groundedPathSteps.Add(current.Location);
                            path.Add(current.Location);
                            current = current.parent;
                            if (current == null) break;
                            if (current.Location == start) {
                                path.Add(initial.Location);
                                break;
                            }
                        }
                        path.Reverse();
                        
                        if (debug)
                        {
	                        debugger.DrawPath(path);
                        }
                        return path;
                    }
                }
            }

            // If the goal wasn't found, search continues from the chosen node; an emptied open
            // list returns the still-empty path.
            curPathStep = candidate;
			
            if (openList.Count == 0) {
                return path;
            }
        }
        return path;
    }
	
	/// <summary>
	/// Greedy search outward from target over eight neighbours, ordered by Manhattan distance. It
	/// returns the first tile that is walkable, not a ladder, not directly above or below target,
	/// and not in air. If the frontier empties first, it returns the character's own tile.
	/// updatePosition teleports the character there, and onStart suppresses the effects.
	/// </summary>
	internal Coordinates FindTargetLocation(Coordinates target, bool updatePosition = false, bool onStart=false, bool debug = false) {
		bool firstTime = true;
		List<Coordinates> openList = new List<Coordinates>();
		List<Coordinates> closedList = new List<Coordinates>();

		Coordinates secondTarget=this.Character.Location;
		Coordinates curr = this.Character.Location;

		Coordinates moveTo=target;

		var climber = Character as IClimbingCharacter;
		// Off a ladder, a target equal to the character's own tile needs no search.
		if (target == Character.Location && (!ClimbingComponent.IsOnLadder)) {
            return secondTarget;
        }
		
		// Loop flag, cleared either when a tile qualifies or when the frontier empties.
		while (firstTime) {
			openList.Remove(moveTo);
			closedList.Add(moveTo);

			Coordinates[] directions = {
                new Coordinates(moveTo.x + 1, moveTo.y + 1), // right up
                new Coordinates(moveTo.x - 1, moveTo.y + 1), // left up
                new Coordinates(moveTo.x - 1, moveTo.y), // left
                new Coordinates(moveTo.x + 1, moveTo.y), // right
                new Coordinates(moveTo.x - 1, moveTo.y - 1), // left down
                new Coordinates(moveTo.x + 1, moveTo.y - 1), // right down
                new Coordinates(moveTo.x, moveTo.y + 1), // up
                new Coordinates(moveTo.x, moveTo.y - 1), //down
            };


			foreach (Coordinates dr in directions) {
				if (closedList.Exists(c => c == dr)) continue;
				// Rejected tiles go to the frontier so their own neighbours are tried later.
				if (IsWalkable(dr) && !Level.IsLadderGround(dr) && !IsDirectlyAboveOrBelow(dr, target) && !IsInAir(dr)) {
					secondTarget = dr;
					firstTime = false;
					break;
				} else {
					if (!openList.Exists(c => c == dr))
						openList.Add(dr);
				}
			}

			// Picks the first frontier tile nearest the target. With target (5,5) and frontier
			// (6,6) at distance 2 and (4,5) at distance 1, (4,5) is chosen.
			foreach (Coordinates p in openList) {
				int ph = Mathf.Abs(p.x - target.x) + Mathf.Abs(p.y - target.y);
				if (ph == openList.Min(o => (Mathf.Abs(o.x - target.x) + Mathf.Abs(o.y - target.y)))) {
					moveTo = p;
					break;
				}
			}

			if (openList.Count == 0) {
				firstTime = false;
			}
		}
		
		// A teleport happens only when the tile differs from where the character stands. Any
		// bridge follow ends first so the move isn't overridden.
		if (updatePosition && secondTarget != curr)
		{
			SuspendedBridgeFollow bridge = Character.GetComponentInChildren<SuspendedBridgeFollow>();
			if (bridge != null && bridge.IsFollowing) {
				bridge.EndFollowing();
			}
			Character.UpdatePosition(new Vector2(secondTarget.x, secondTarget.y));
			if (!onStart)
			{
				ToggleAppear(curr);
				ToggleAppear(secondTarget);
			}
		}
		if (debug)
		{
			debugger.DrawTargetLocation(secondTarget);
		}

		return secondTarget;
    }

    public struct SurroundingCoordinates {
        public Coordinates left;//0
        public Coordinates right;//1
        public Coordinates above;//2
        public Coordinates below;//3
        public Coordinates aboveLeft;//4
        public Coordinates aboveRight;//5
        public Coordinates belowLeft;//6
        public Coordinates belowRight;//7
    }

    /// <summary>
    /// Eight neighbours with y increasing upward, matching the Up/Down offsets used by Neighbour.
    /// </summary>
    public static SurroundingCoordinates GetSurroundingCoordinates(Coordinates c) {
        return new SurroundingCoordinates {
	        left = new Coordinates(c.x - 1, c.y),
	        right = new Coordinates(c.x + 1, c.y),
	        above = new Coordinates(c.x, c.y + 1),
	        below = new Coordinates(c.x, c.y - 1),
	        aboveLeft = new Coordinates(c.x - 1, c.y + 1),
	        aboveRight = new Coordinates(c.x + 1, c.y + 1),
	        belowLeft = new Coordinates(c.x - 1, c.y - 1),
	        belowRight = new Coordinates(c.x + 1, c.y - 1),
        };
    }
    
    /// <summary>
    /// x is valid in [0, level.Length). The y upper bound is inclusive, so y == Height still counts
    /// as in bounds. IsOutOfBounds is the exact negation over int pairs.
    /// </summary>
    public bool IsInBounds(Coordinates c) {
        if (c.x < 0 || c.x >= Level.level.Length) return false;
        if (c.y < 0 || c.y > Level.Instance.Height) return false;
        return true;
    }

    public bool IsOutOfBounds(int x, int y) {
        if (x < 0 || x >= Level.level.Length) return true;
        if (y < 0 || y > Level.Instance.Height) return true;
        return false;
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this reads as: an empty tile with a solid tile
    /// below, or a valid ladder tile.
    /// </summary>
    public bool IsWalkable(Coordinates c, bool jumping=true) {
        if (!IsInBounds(c)) return false;
        return Level.Ground(c)==null && Level.Ground(new Coordinates(c.x, c.y - 1)) != null || IsValidLadder(c);
    }

    internal bool IsValidLadderGround(Coordinates c) {
        if (!IsInBounds(c) || Level.Ground(c)!=null) return false;
        return Level.IsLadderGround(c);
    }
    
    /// <summary>
    /// An empty ladder tile counts only if another empty ladder tile sits directly above or below,
    /// so a lone ladder tile is rejected.
    /// </summary>
    public bool IsValidLadder(Coordinates c) {
	    var up=new Coordinates(c.x, c.y + 1);
	    var down=new Coordinates(c.x, c.y - 1);
        return Level.Ground(c)==null && Level.IsLadderGround(c) &&
               (Level.Ground(up)==null && Level.IsLadderGround(up) ||
               Level.Ground(down) == null && Level.IsLadderGround(down));
    }
    /// <summary>
    /// True for a non-ladder tile strictly above trg's row. FindPath passes the character's
    /// location as trg.
    /// </summary>
    public bool IsInvalidAbove(Coordinates c, Coordinates trg) {
        return c.y > trg.y && !IsValidLadder(c);
    }

    public bool IsInAir(Coordinates c) {
        if (!IsInBounds(c)) return false;
        return Level.Ground(c)==null && Level.Ground(new Coordinates(c.x, c.y - 1))==null;
    }

    /// <summary>
    /// An air tile is a legal move when entered from a higher tile (falling), or sideways from a
    /// non-jump-point onto a jump point (stepping off a ledge).
    /// </summary>
    public bool IsValidAirGround(Coordinates c, Coordinates prtC) {
        if (!IsInBounds(c)) return false;
        return IsInAir(c) && (prtC.y > c.y || (IsJumpPoint(c) && !IsJumpPoint(prtC) && prtC.y == c.y));
    }
    
    /// <summary>
    /// An empty tile with nothing below where a diagonal-below neighbour is solid and the tile
    /// beside it on that side is walkable, i.e. the drop next to a ledge.
    /// </summary>
    public bool IsJumpPoint(Coordinates c) {
        if (!IsInBounds(c)) return false;
        var sur = Level.GetSurroundingFields(c);
        var surl=GetSurroundingCoordinates(c);
        var free = (sur.belowLeft != null && IsWalkable(surl.left)) || (sur.belowRight != null && IsWalkable(surl.right));
        if (Level.Ground(c) == null && sur.below == null && free) return true;
        return false;
    }

    /// <summary>
    /// True only for the tiles exactly one step above or below target in the same column.
    /// </summary>
    public bool IsDirectlyAboveOrBelow(Coordinates c, Coordinates target) {
        if (!IsInBounds(c)) return false;
        if ((c.x == target.x && (c.y - 1) == target.y) || (c.x == target.x && (c.y + 1) == target.y)) return true;
        return false;
    }
    
   public bool IsAboveOrInLine(Coordinates c, Coordinates target) {
        if (!IsInBounds(c)) return false;
        return c.y >= target.y;
    }
    
    /// <summary>
    /// Blocked when there is a ceiling, or when no ladder continues upward and both sides are
    /// solid.
    /// </summary>
    public bool IsBlockedOnLadders(Coordinates c) {
        SurroundingFields fields = Level.GetSurroundingFields(c);
        return fields.above != null || (!IsValidLadder(new Coordinates(c.x, c.y+1)) && fields.left!=null && fields.right!=null);        
    }
    
    public bool IsTopOfLadder(Coordinates c) {
        return IsValidLadderGround(c) && !IsValidLadderGround(c + new Coordinates(0, 1));
    }
    
    // Checkers

    internal Coordinates BestLocationNearLeader => FindTargetLocation(Leader.Location);
    
	/// <summary>
	/// An idle, laddered or airborne leader is approached via a standable tile near it. A walking
	/// leader is chased on its own tile, which FindPath rejects if that tile isn't walkable.
	/// </summary>
	internal void SetTarget()
	{
        if (LeaderIsIdleOrClimbing) {
	        SetPath(BestLocationNearLeader);
        }
        else
        {
	        SetPath(Leader.Location);
        }
	}

	/// <summary>
	/// On an empty result, CurrentPathStep and PathTarget both fall back to the character's
	/// location, so HasPath and CanReachPathStep become false.
	/// </summary>
	internal void SetPath(Coordinates c)
	{
		Path = FindPath(Character.Location, c);
		if (Path.Any())
		{
			CurrentPathStep = Path[0];
			PathTarget = Path[Path.Count - 1];
        }
        else
        {
	        PathTarget = Character.Location;
			CurrentPathStep = PathTarget;
        }
	}

	/// <summary>
	/// Pops the head even when it wasn't reached. Passing debug 1 logs the reached and next steps.
	/// </summary>
	internal void SetNextPathStep(int debug=0)
	{
		if (debug == 1) Debug.Log("REACHED: "+CurrentPathStep);
		if (Path.Any()) Path.RemoveAt(0);
		if (Path.Any()) CurrentPathStep = Path[0];
		else CurrentPathStep = Character.Location;
		if (debug	 == 1) Debug.Log("NEXT IS: "+CurrentPathStep);
	}

	/// <summary>
	/// The first lambda of each state runs on entry and the second each tick; Idle also gets a
	/// third that resets its timer.
	/// </summary>
	private void SetUpStateMachine()
    {
        // Shared by the Idle lambdas to time retries and the teleport fallback.
        float waitTime = 0.00f;
        sMachine.AddState(States.Idle, () => {
            Character.mainAnimator.SetFloat("speed", walkSpeed);
            if (ClimbingComponent != null)
            {
	            ClimbingComponent.settings.climbSpeed = climbSpeed;
            }
            waitTime = 0.0f;
		}, () => {
			// Transitions take priority. Only a grounded, idle, non-climbing character with no
			// usable path runs the retry timer.
			if (IsWalking) sMachine.CurrentState = States.Walking;
			else if (!Character.IsGrounded) sMachine.CurrentState = States.Falling;
			else if (IsOnLadder) sMachine.CurrentState = States.Climbing;
			else if (!HasPath || !CanReachPathStep) {
				waitTime += Time.deltaTime;
				// SetTarget fires while waitTime sits in the first 0.05 s of each 2-second window.
				// At 60 fps (about 0.0167 s per frame) that is roughly three frames near 0, 2, 4
				// and 6 s.
				if (waitTime % 2.00f < 0.05f) {
					SetTarget();
				}

				// After 7 s without a path, the character is teleported next to the leader and the
				// timer restarts.
				if (waitTime > 7.0f) {
					waitTime = 0.0f;
					Character.Location = FindTargetLocation(Leader.Location, true);
				}
			}
		}, () => {
			waitTime = 0.0f;
		});
		
        sMachine.AddState(States.Walking, () => {
	       
        }, () => {
        	// Ladder is checked before ground, so climbing wins even when grounded.
        	if (IsOnLadder) sMachine.CurrentState = States.Climbing;
			else if (!Character.IsGrounded) sMachine.CurrentState=States.Falling;
			else if(!IsWalking) sMachine.CurrentState=States.Idle;
        });
        
		sMachine.AddState(States.Falling, () => {
			
		}, () => {
			// Falling ends only on landing, choosing Climbing, Walking or Idle.
			if (Character.IsGrounded) {
				if (IsOnLadder) sMachine.CurrentState = States.Climbing;
				else sMachine.CurrentState = IsWalking?States.Walking:States.Idle;
			} 
		});
        
        sMachine.AddState(States.Climbing, () => {
        }, () => {
			if (!IsOnLadder) {
				if(!Character.IsGrounded) sMachine.CurrentState=States.Falling;
				else sMachine.CurrentState = IsWalking ? States.Walking : States.Idle;
			}
        });
        
        sMachine.AddState(States.NonExistent, () => {
        }, () => {
	        // Stays dormant until the game reports it has started.
	        if (GameManager.instance.DidGameStart) {
		        sMachine.CurrentState = States.Idle;
	        }
        });
        sMachine.CurrentState = States.NonExistent;

        debugger.debugPrevState = sMachine.CurrentState;
    }

    /// <summary>
    /// An unreachable step counts as finished. Otherwise the tolerance depends on how the character
    /// moves: falling needs the same column and y within 0.05; on a ladder x must be within 0.05
    /// and y within 0.02 of the ladder's current height; on the ground the character must be
    /// grounded with x within 0.05.
    /// </summary>
    internal bool FinishedTransition(Coordinates location) {
	    if (!CanReachPathStep) return true;
	    var p = Character.transform.position;
        if (IsFalling) {
	        return Character.Location.x == location.x && Mathf.Abs(p.y-location.ToPos().y) < 0.05f;
        }
        
        if (ClimbingComponent.IsOnLadder) {
        	return Mathf.Abs(p.x - location.ToPos().x) < 0.05f && Mathf.Abs(p.y - ClimbingComponent.LadderCurrentY) < 0.02f;
        }

        return Character.IsGrounded && Mathf.Abs(p.x - location.ToPos().x) < 0.05f;
    }

    /// <summary>
    /// Aliases IsFloating, not the character's physical grounding.
    /// </summary>
    internal bool IsGrounded => IsFloating;

    /// <summary>
    /// True on a ladder tile whose path continues in the facing direction but not downward, or
    /// after landing on a ladder with the path continuing left or right.
    /// </summary>
    internal bool IsFloating => (IsOnLadderTile && IsPathContinued(Character.ToLeft ? Direction.Left : Direction.Right, Character.Location) && !IsPathContinued(Direction.Down, Character.Location)) ||
                                (ClimbingComponent.LandedOnLadder && (IsPathContinued(Direction.Left, Character.Location) || IsPathContinued(Direction.Right, Character.Location)));

    /// <summary>
    /// Bounds are checked on trg, but the ladder test applies to c and the tile above c.
    /// </summary>
    public bool IsValidLadderStep(Coordinates c, Coordinates trg) {
        if (IsOutOfBounds(trg.x, trg.y)) return false;        
        return Level.Ground(c)==null && Level.IsLadderGround(c) && Level.Ground(new Coordinates(c.x, c.y+1))==null && Level.IsLadderGround(new Coordinates(c.x, c.y+1));
    }

    internal bool IsOnLadder => ClimbingComponent != null && ClimbingComponent.HasVerticalDirection;
    
    internal bool IsOnLadderTile => Level.IsLadderGround(Character.Location);
        
    internal bool IsClimbingUp => IsOnLadder && ClimbingComponent.ClimbingDirection == Ladder.ClimbDirection.Up;

    internal bool IsClimbingDown => IsOnLadder && ClimbingComponent.ClimbingDirection == Ladder.ClimbDirection.Down;
	
    internal bool IsFalling => sMachine.CurrentState == States.Falling && !Character.IsGrounded;

    /// <summary>
    /// Walking when the next step is usable, or when off a ladder and still sliding into
    /// CurrentPathStep.
    /// </summary>
    internal bool IsWalking => HasPath && CanReachPathStep || (!IsOnLadder && !FinishedTransition(CurrentPathStep));

    internal bool HasPath => Path.Any();

    internal bool IsOnPathTarget => CurrentPathStep == PathTarget || !HasPath;

    /// <summary>
    /// Needs both the tile match and the physical settling checked by FinishedTransition.
    /// </summary>
    internal bool ReachedPathStep => Character.Location == CurrentPathStep && FinishedTransition(CurrentPathStep);

    internal bool LostTrack => !CanMoveUp && !CanMoveDown && !CanMoveLeft && !CanMoveRight;

    /// <summary>
    /// The step must be an empty tile either one orthogonal move away or the character's own tile.
    /// Upward moves additionally require a ladder.
    /// </summary>
    internal bool CanReachPathStep => HasPath && Level.Ground(CurrentPathStep)==null && (CanMoveUp || CanMoveDown || CanMoveLeft || CanMoveRight || CurrentPathStep == Character.Location);
	        
    internal bool CanMoveLeft => Neighbour(Direction.Left, Character.Location) == CurrentPathStep;

    internal bool CanMoveRight => Neighbour(Direction.Right, Character.Location) == CurrentPathStep;
	
    internal bool CanMoveUp => Neighbour(Direction.Up, Character.Location) == CurrentPathStep && IsValidLadderStep(Character.Location, CurrentPathStep);
	        
    internal bool CanMoveDown => Neighbour(Direction.Down, Character.Location) == CurrentPathStep;

    internal bool IsMovingVertically => IsFalling || IsOnLadder;

    internal bool CanMoveVertically => CanMoveUp || CanMoveDown;
    // Getters
	
    internal IClimbingCharacter LeaderClimbing => Leader as IClimbingCharacter;

    internal ClimbingCharacterComponent LeaderClimbingComponent => LeaderClimbing?.ClimbingComponent;

    /// <summary>
    /// "Same ladder group" here means only the same column while the leader climbs.
    /// </summary>
    internal bool LeaderIsOnSameLadderGroup => IsLeaderClimbing && LeaderClimbingComponent != null && Leader.Location.x == Character.Location.x;

    internal bool LeaderIsClimbingOnSameLadderGroupUp => LeaderIsOnSameLadderGroup && LeaderClimbingComponent.ClimbingDirection == Ladder.ClimbDirection.Up;
        
    internal bool LeaderIsClimbingOnSameLadderGroupDown => LeaderIsOnSameLadderGroup && LeaderClimbingComponent.ClimbingDirection == Ladder.ClimbDirection.Down;

    internal bool IsLeaderOnLadder => LeaderClimbing != null && IsValidLadderGround(Leader.Location);
	
    internal bool IsLeaderClimbing => IsLeaderOnLadder && LeaderClimbing.ClimbingComponent.HasVerticalDirection;

    /// <summary>
    /// True when the leader isn't walking, stands on a ladder tile, or is airborne.
    /// </summary>
    internal bool LeaderIsIdleOrClimbing => !Leader.IsWalking || IsLeaderOnLadder || !Leader.IsGrounded;

    /// <summary>
    /// The spawned effect object is destroyed after 2 seconds.
    /// </summary>
    public void ToggleAppear(Coordinates c, bool enable = false) {
        GameObject effect = UnityEngine.Object.Instantiate(settings.disappearEffect, c.ToPos(), Quaternion.identity);
        UnityEngine.Object.Destroy(effect, 2f);
    }

    internal bool ShouldStartClimbing
    {
	    get
	    {
		    // A vertical next step always starts climbing. Otherwise a path continuing sideways in
		    // the facing direction past CurrentPathStep returns false, except on a ladder tile
		    // when the tile beyond is itself ladder ground.
		    if (CanMoveVertically) return true;
		    
		    var horizontal = (Character.ToLeft ? Direction.Left : Direction.Right);
		    var isClimbingUpDown = IsPathContinued(Direction.Up, Character.Location) || IsPathContinued(Direction.Down, Character.Location);
		    
		    if (IsOnLadderTile && !IsValidLadderGround(Neighbour(horizontal, CurrentPathStep)) &&
		        IsPathContinued(horizontal, CurrentPathStep)) return false;
		    
		    if (!IsOnLadderTile && IsPathContinued(horizontal, CurrentPathStep)) {
			    return false;
		    }

		    return true;
	    }
    }

    /// <summary>
    /// The ladder-direction checks below each test only whether the next path tile is adjacent in
    /// that direction.
    /// </summary>
    internal virtual bool ShouldChangeDirectionOnLadderToUp
    {
	    get {
		    if (IsPathContinued(Direction.Up, Character.Location)) {
			    return true;
		    }

		    return false;
	    }
    }

    internal virtual bool ShouldChangeDirectionOnLadderToDown
    {
	    get
	    {
		    if (IsPathContinued(Direction.Down, Character.Location)) {
			    return true;
		    }

		    return false;
	    }
    }

    internal virtual bool ShouldChangeDirectionOnLadderToLeft
    {
	    get {
		    if (IsPathContinued(Direction.Left, Character.Location)) {
			    return true;
		    }

		    return false;
	    }
    }

    internal virtual bool ShouldChangeDirectionOnLadderToRight
    {
	    get{
		    if (IsPathContinued(Direction.Right, Character.Location)) {
			    return true;
		    }

		    return false;
	    }
    }

    /// <summary>
    /// Index 0 is used when referent is the character's own tile (the next step), otherwise index 1
    /// (the step after it). For character (3,2) and Path (4,2),(5,2): Right from (3,2) matches
    /// Path[0], and Right from (4,2) matches Path[1].
    /// </summary>
    internal bool IsPathContinued(Direction dir, Coordinates referent) {
	    // False when the path is empty, or when asking past CurrentPathStep with fewer than two
	    // entries, which would have no index 1.
	    if (referent == CurrentPathStep && Path.Count < 2 || !Path.Any()) return false;
	    var i = referent==Character.Location ? 0 : 1;
	    switch (dir) {
		    case Direction.Up:
			    return !IsOutOfBounds(referent.x, referent.y + 1) && Path[i] == referent + new Coordinates(0, 1);
		    case Direction.Down:
			    return !IsOutOfBounds(referent.x, referent.y - 1) && Path[i] == referent - new Coordinates(0, 1);
		    case Direction.Left:
			    return !IsOutOfBounds(referent.x - 1, referent.y) && Path[i] == referent - new Coordinates(1, 0);
		    case Direction.Right:
		    	return !IsOutOfBounds(referent.x + 1, referent.y) && Path[i] == referent + new Coordinates(1, 0);
	    }

	    return false;
    }
	
    /// <summary>
    /// Y grows upward; an unrecognised direction returns referent unchanged.
    /// </summary>
    internal Coordinates Neighbour(Direction dir, Coordinates referent) {
	    switch (dir) {
		    case Direction.Up:
			    return referent + new Coordinates(0, 1);
		    case Direction.Down:
			    return referent - new Coordinates(0, 1);
		    case Direction.Left:
			    return referent - new Coordinates(1, 0);
		    case Direction.Right:
			    return referent + new Coordinates(1, 0);
	    }

	    return referent;
    }
	#endregion
}
