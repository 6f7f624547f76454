/*
 * Moves a grid-based character under gravity and keeps it informed about the ground beneath it.
 * Initialize copies the grid cell from the model. Start measures the character, finds the ground,
 * alerts the neighbouring fields and snaps onto the ground. Each FixedUpdate then runs in order: a
 * drowning check for the player, falling or snapping, recomputing Location (a cell change
 * re-alerts neighbours), and rechecking the blockade below. BlockBelow keeps the character
 * subscribed to change notifications from exactly the blockade it stands on, and level changes
 * trigger the same recheck.
 */
using UnityEngine;
using System;
using static BlockingManager;

public abstract class Character : ActiveObject, Blockade.IBlockadeDependant
{
    #region Declarations
    [Header( "Character" )]
    public Animator mainAnimator;

    internal float verticalSpeed = 0f;

    bool _isGrounded;
    /// <summary>
    /// Placeholder until Start replaces it with half the collider height.
    /// </summary>
    float _charHalfHeight = 0.4f;

    Coordinates _coor;
    internal bool isDying;
    #endregion

    public override void Initialize( Model.Object myModel )
    {
        base.Initialize( myModel );
        this._coor = myModel.location;
    }

    #region MonoBehaviour functionality
    internal virtual void Start()
    {
		// Half the collider height lets GroundY place the feet, not the centre, on the surface;
		// Start needs a Collider2D on the object.
		_charHalfHeight = GetComponent<Collider2D>().bounds.size.y / 2.0f;

		VerticalSpeedMultiplier = 1.0f;
		FindGroundBelow();
        GetAndAlertSurroundingFields();

        // Paired with the removal in OnDestroy so a destroyed character stops receiving
        // level-change callbacks.
        Level.Instance.OnLevelChange.AddListener(LevelChanged);
        var newPos = transform.position;
        newPos.y = GroundY;
        transform.position = newPos;
        _isGrounded = true;
    }

    protected virtual void OnDestroy()
    {
        if (Level.Instance != null)
        {
            Level.Instance.OnLevelChange.RemoveListener(LevelChanged);
        }
    }
    
    public virtual void UpdatePosition( Vector3 newPos )
    {
        transform.position = newPos;                           // Set the position
        // Assigning Location alerts the surrounding fields only if the grid cell actually changed.
        this.Location = new Coordinates( newPos );        // Update the charactee's grid coordinates
        FindGroundBelow();
    }

    internal float VerticalSpeedMultiplier { get; set; }

    internal bool BelowFluidThreshold { get; set; } = false;

    internal virtual void FixedUpdate()
    {
        

        #region Fluid level checks
        // Only the player can drown, and only once, because BelowFluidThreshold stays true
        // afterwards; e.g. surface 3.0 and player y 2.0 gives 3.0 > 2.75, so the player drowns.
        if (this is Player && !BelowFluidThreshold)
        { 
            if (FluidInflow.instance != null && FluidInflow.instance.SurfaceLevel > transform.position.y + 0.75f)
            {
                OnDeath(DeathType.Drown);
                BelowFluidThreshold = true;
            }
        }
        #endregion



        #region Gravity and falling
        if ( !IsGrounded )
		{
			// Accelerates downward at 50 units/s² scaled by the multiplier; from rest, a 0.02 s
			// step gives speed -1 and moves y by -0.02.
			verticalSpeed -= 50f * Time.deltaTime * VerticalSpeedMultiplier;
			var p = transform.position;
			p.y += verticalSpeed * Time.deltaTime;
            
			// Clamping to GroundY stops a fast fall from passing through the surface in one step.
			if( p.y <= GroundY )
			{
				_isGrounded = true;
				verticalSpeed = 0;
				p.y = GroundY;
			}

			transform.position = p; 
		}
		else 
		{
			verticalSpeed = 0;

			var p = transform.position;
			p.y = GroundY;

			transform.position = p;
		}

        Location = new Coordinates(transform.position);

        if (BlockBelow != null)
        {
            // The ground is searched again when the block below is inactive, lies in another
            // column, or no longer stops characters coming from above.
            if (!BlockBelow.IsActive
                || (BlockBelow.DefaultLocation.x != Location.x || !BlockBelow.IsBlocked(ApproachDirection.Above, BlockedObjectType.Character)))
            {
                FindGroundBelow();

                if (!Mathf.Approximately(transform.position.y, GroundY))
                {
                    if (ShouldSpeedUp)
                    {
                        // A positive speed makes the first frames of the new fall go upward before
                        // gravity turns it around.
                        verticalSpeed = 5f;
                    }
                }
            }
        }
        else
        {
            // With no block below, the search is skipped only when the character already stands at
            // the deepest ground row.
            if (Location.y != Level.Instance.model.DeepestGroundAltitude)
            {
                FindGroundBelow();
            }
        }
		#endregion
	}
    #endregion

    public virtual bool ShouldSpeedUp { get => true; }

    #region Blockade checking
    public void BlockadeChanged(Blockade blockade) { }

    internal Blockade BlockBelow
    {
        get => _blockBelow;
        // Moving the subscription from the old blockade to the new one means only the current
        // support notifies this character.
        private set
        {
            if(_blockBelow != null)
            {
                _blockBelow.StopNotifyOnChange(this);
            }
            _blockBelow = value;
            if(_blockBelow != null)
            {
                _blockBelow.NotifyOnChange(this);
            }
        }
    }
    Blockade _blockBelow;

    /// <summary>
    /// Walks down one cell at a time from the cell below the character until a blockade stops
    /// characters from above, reaching row 0 at the lowest; e.g. from y=5 with a block at y=2 it
    /// checks 4, 3 and 2. The character counts as grounded when its y is at most 0.02 above
    /// GroundY.
    /// </summary>
    internal void FindGroundBelow()
    {
        Coordinates mapPosition = Location;
        BlockBelow = null;
        while (mapPosition.y > 0 && BlockBelow == null)
        {
            --mapPosition.y; // We are assuming above you is always well defined
            BlockBelow = Get(mapPosition, ApproachDirection.Above, BlockedObjectType.Character);
        }

        _isGrounded = GroundY >= transform.position.y - 0.02f;
    }

    internal Ground GroundBelow
    {
        get
        {
            var c = Location;
            return Level.Ground(new Coordinates(c.x, c.y - 1));
        }
    }

    /// <summary>
    /// The block top is its Y plus 0.5, and HalfHeight lifts the centre onto it; e.g. block Y 2
    /// with half height 0.4 gives 2.9. With no block, the deepest ground-or-player altitude is the
    /// fallback floor.
    /// </summary>
    internal virtual float GroundY
    {
        get
        {
            if (BlockBelow != null)
            {
                return BlockBelow.Y + 0.5f + HalfHeight;
            }

            return Level.Instance.model.DeepestGroundOrPlayerAltitude - 0.5f + HalfHeight;
        }
    }

	public float HalfHeight
	{
		get { return _charHalfHeight; }
	}

    internal virtual bool IsGrounded
    {
        get { return _isGrounded; }
        set { _isGrounded = value; }
    }
    internal SurroundingFields SurroundingFields { get; private set; }

    public Coordinates Location
    {
        get => _coor;
        set
        {
            // Guarding on a change means neighbours are alerted once per cell entered, not every
            // frame.
            if (_coor != value)
            {
                _coor = value;
                GetAndAlertSurroundingFields();
            }
        }
    }

    /// <summary>
    /// Each of the eight neighbours is told the side the character touches from that neighbour's
    /// point of view, so the field above hears Below and the upper-left field hears Right.
    /// </summary>
    void GetAndAlertSurroundingFields()
    {
        GetSurroundingFields();

        // Tell all the receiving grounds that this character has applied
        if (SurroundingFields.above != null)
        {
            SurroundingFields.above.Approached(ApproachDirection.Below, this);
        }
        if (SurroundingFields.aboveLeft != null)
        {
            SurroundingFields.aboveLeft.Approached(ApproachDirection.Right, this);
        }
        if (SurroundingFields.aboveRight != null)
        {
            SurroundingFields.aboveRight.Approached(ApproachDirection.Left, this);
        }

        if (SurroundingFields.below != null)
        {
            SurroundingFields.below.Approached(ApproachDirection.Above, this);
        }
        if (SurroundingFields.left != null)
        {
            SurroundingFields.left.Approached(ApproachDirection.Right, this);
        }
        if (SurroundingFields.right != null)
        {
            SurroundingFields.right.Approached(ApproachDirection.Left, this);
        }

        if (SurroundingFields.belowLeft != null)
        {
            SurroundingFields.belowLeft.Approached(ApproachDirection.Right, this);
        }
        if (SurroundingFields.belowRight != null)
        {
            SurroundingFields.belowRight.Approached(ApproachDirection.Left, this);
        }
    }

    protected virtual void GetSurroundingFields()
    {
        this.SurroundingFields = Level.GetSurroundingFields( Location );
    }

    /// <summary>
    /// Refreshes the neighbours without alerting them, then repeats the FixedUpdate block-below
    /// recheck without the upward speed push.
    /// </summary>
    void LevelChanged(Ground g, DigInitiator initiator)
    {
        GetSurroundingFields();

        if (BlockBelow != null)
        {
            if (!BlockBelow.IsActive
                || (BlockBelow.DefaultLocation.x != Location.x || !BlockBelow.IsBlocked(ApproachDirection.Above, BlockedObjectType.Character)))
            {
                FindGroundBelow();
            }
        }
    }
    #endregion
    public bool IsDead => _isDead;
    bool _isDead = false;

    /// <summary>
    /// Only sets the flag; subclasses add their own death handling.
    /// </summary>
    internal virtual void OnDeath( DeathType type )
    {
        _isDead = true;
    }
}
