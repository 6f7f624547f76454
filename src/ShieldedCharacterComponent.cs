using UnityEngine;

/// <summary>
/// Lets a character push moving blocks with its shield. Walking into a pushable block starts a push
/// of one cell, and while it lasts the character keeps right behind the block.
/// </summary>
public class ShieldedCharacterComponent : CharacterComponent
{
    private IShieldedCharacter dlgt;
    private MovingGround pushedGround;
    private bool isStoppedForever;

    public ShieldedCharacterComponent(IShieldedCharacter character)
    {
        dlgt = character;
        // Character is null unless the character is a PatrollingCharacter.
        Character = character as PatrollingCharacter;
    }

    public bool IsPushing
    {
        get { return pushedGround != null && pushedGround.IsBeingPushed; }
    }

    public void Update()
    {
        // The block clears IsBeingPushed once it has moved its cell, which ends the push.
        if (pushedGround != null && !pushedGround.IsBeingPushed)
        {
            pushedGround = null;
        }

        if (isStoppedForever || pushedGround != null || !dlgt.ShouldShield || !Character.IsGrounded)
        {
            return;
        }

        Orientation direction = Character.ToLeft ? Orientation.Left : Orientation.Right;
        MovingGround ground = Character.ToLeft ? dlgt.MovingGroundToLeft : dlgt.MovingGroundToRight;

        // Standing on its own cell's centre the character is a full cell from the block in front,
        // so the push starts as soon as it walks on towards it.
        if (ground != null && Mathf.Abs(ground.transform.position.x - Character.transform.position.x) < 1f && ground.IsPushable(direction))
        {
            ground.StartPushing(direction, dlgt);
            pushedGround = ground;
        }
    }

    /// <summary>
    /// Puts the character one cell behind the pushed block, on the side it pushes from.
    /// </summary>
    public void PositionBehindPushedGround()
    {
        Vector3 position = Character.transform.position;
        position.x = pushedGround.transform.position.x + (Character.ToLeft ? 1f : -1f);
        Character.transform.position = position;
    }

    /// <summary>
    /// The shield stops blocking and pushing for good, e.g. when its carrier dies.
    /// </summary>
    public void StopBlockForever()
    {
        isStoppedForever = true;
        pushedGround = null;
    }
}
