/*
 * Decides each frame whether a patrolling character rides along with a suspended bridge. It starts
 * following when the character is grounded and not climbing, or is leaving a ladder. It switches
 * direction when the character turns, and stops when the character leaves the ground or starts
 * climbing. InitializeFollower must run first: it finds the character and its optional climbing
 * component, then hands over to the base initializer. The climbing direction seen on enable is
 * remembered, so a later reversal on the ladder ends the follow.
 */
using UnityEngine;

public class CharacterOnBridge : SuspendedBridgeFollow {

	private PatrollingCharacter character;
	private ClimbingCharacterComponent Climber;
    /// <summary>
    /// Climbing direction recorded on enable or at initialization; None turns off the reversal
    /// check.
    /// </summary>
    Ladder.ClimbDirection climbingDirection;


	void OnEnable()
	{
		if (IsInitialized)
			climbingDirection = ClimberDirection;
	}

	void OnDisable()
	{
		climbingDirection = Ladder.ClimbDirection.None;
	}

	internal override void InitializeFollower()
	{
		character = GetComponentInParent<PatrollingCharacter>();
        if (container == null)
            container = transform.parent;

        Climber = GetClimbingComponent(character);

		base.InitializeFollower();
	}

	internal override void Update()
	{
		if(!IsInitialized || character == null)
			return;
		
		// Checked on its own before the start, turn and stop branches below.
		if (IsClimbingInOppositeDirection)
		{
			Debug.Log("End In Opposite");
			EndFollowing();
		}

		if(!IsFollowing && bridge != null)
		{
			// Leaving a ladder starts the follow even when the character is not grounded.
			if((character.IsGrounded && !IsClimbingLadder) || IsLeavingLadder) // check if climbing
			{
				direction = character.ToLeft ? Direction.Left : Direction.Right;
				StartFollowing();
			}
		}
		else if(IsFollowing && IsMovingInOppositeDirection)
		{
			direction = character.ToLeft ? Direction.Left : Direction.Right;
			ChangeFollowingDirection();
		}
		else if(IsFollowing)
		{
			if(!character.IsGrounded || IsClimbingLadder)
			{
				EndFollowing();
			}
		}

		// Runs only after the decision above, and never when the early return is taken.
		base.Update();
	}

	bool IsClimber { get { return Climber != null; } }
	bool IsOnLadderTile { get { return IsClimber && Climber.IsOnLadder; } }
	/// <summary>
	/// A climber on a ladder tile counts as climbing only while moving vertically.
	/// </summary>
	bool IsClimbingLadder { get { return IsOnLadderTile && Climber.IsClimbing && Climber.HasVerticalDirection;} }
	bool IsLeavingLadder { get { return IsOnLadderTile && Climber.isLeavingLadder;} }

	bool LandedOnBridge
	{
		get 
		{ 
			Ground ground = character.SurroundingFields.below;
			return ground != null && ground.Type == GroundType.SuspendedBridge;
		}
	}

	bool IsMovingInOppositeDirection
	{
		get
		{
			Direction _direction = character.ToLeft ? Direction.Left : Direction.Right;
			return direction != _direction;
		}
	}

	bool IsClimbingInOppositeDirection { get {
				// Returns false when not climbing or when no direction was recorded. For example,
				// if Up was recorded on enable and the climber now goes Down, it returns true.
				if(!IsClimbingLadder || (IsClimbingLadder && !Climber.HasVerticalDirection) || climbingDirection == Ladder.ClimbDirection.None)
					return false;

			return (Climber.HasVerticalDirection) && (Climber.ClimbingDirection != climbingDirection);
		}
	}

	Ladder.ClimbDirection ClimberDirection { get { 
			return (IsOnLadderTile && Climber.IsClimbing && Climber.HasVerticalDirection) ? Climber.ClimbingDirection : Ladder.ClimbDirection.None;
	}}


	ClimbingCharacterComponent GetClimbingComponent(PatrollingCharacter character)
	{
		// Characters that are not IClimbingCharacter get a null Climber, so every ladder check
		// above is false for them.
		IClimbingCharacter climbingCharacter = character as IClimbingCharacter;
		if(climbingCharacter != null)
		{
			ClimbingCharacterComponent ClimberComponent = climbingCharacter.ClimbingComponent;
			// Also seeds the recorded climbing direction from the component.
			climbingDirection = ClimberComponent.ClimbingDirection;
			return climbingCharacter.ClimbingComponent;
		}
		else return null;
	}
}
