/*
 * Drives a patrolling character through a ground smash with a four-state machine, advanced by each
 * call to Update. While idle, it picks the smashable tile on the facing side once the delegate
 * asks to smash. It then walks the character back or forward until it stands distanceForSmashStart
 * from that tile horizontally, and slides it toward distanceForSmashEnd while the smash animation
 * plays. The state stays Transitioning until EndSmash resets it, digs out the tile and spawns a
 * one-second effect. Every state, GroundY and EndSmash read the shared smashingGround field.
 */
using System;
using UnityEngine;
using Gamelogic.Extensions;

public class GroundSmashingCharacterComponent : CharacterComponent {

    [System.Serializable] public class Settings
    {
        public float distanceForSmashStart = 1;
        /// <summary>
        /// Gap the character slides toward during Transitioning; at the default 0 it ends on the
        /// tile's own x.
        /// </summary>
        public float distanceForSmashEnd;
        /// <summary>
        /// Tolerance below distanceForSmashStart that still counts as close enough to start the
        /// smash at once.
        /// </summary>
        public float insideMarginForSmash = 0.2f;
        public GameObject destroyEffect;
        public float transitionSpeed = 1;
    }

    public enum State { NotSmashing, Returning, Approaching, Transitioning }

    /// <summary>
    /// AddState takes enter, update and, optionally, exit delegates for each state.
    /// </summary>
    private StateMachine<State> sMachine = new StateMachine<State>();

    internal Settings settings;

    public GroundSmashingCharacterComponent(IGroundSmashingCharacter character, Settings settings)
    {
        this.settings = settings;
        dlgt = character;
        // The delegate must also be a PatrollingCharacter, or Character is null when the states
        // use it.
        Character = character as PatrollingCharacter;
        SetUpStateMachine();
    }

    private IGroundSmashingCharacter dlgt;

    private ThorHammerGround smashingGround;

    public void Update()
    {
        sMachine.Update();
    }

    public bool IsSmashing
    {
        get { return sMachine.CurrentState != State.NotSmashing; }
    }

    /// <summary>
    /// Only Transitioning counts, because only then does this component pin the character's y to
    /// GroundY.
    /// </summary>
    public bool IsGrounded
    {
        get {
            switch (sMachine.CurrentState)
            {
                case State.Transitioning:
                    return true;

                case State.NotSmashing:
                case State.Approaching:
                case State.Returning:
                default:
                    return false;
            }
        }
    }

    public float GroundY
    {
        // Reads smashingGround, so it throws until a tile has been chosen; for a tile at y 3 and
        // HalfHeight 0.4 it gives 2.9.
        get { return smashingGround.Location.ToPos().y - 0.5f + Character.HalfHeight; }
    }

    private void SetUpStateMachine()
    {
        sMachine.AddState(State.NotSmashing, delegate
        {

        }, delegate {
            
            if (dlgt.ShouldSmash)
            {
                // Clears the previous smash's tile so that a stale one is never reused; with no
                // tile on the facing side the state stays idle.
                smashingGround = null;
                if (Character.ToLeft && dlgt.ThorsGroundLeft != null)
                {
                    smashingGround = dlgt.ThorsGroundLeft;
                }
                    
                if (!Character.ToLeft && dlgt.ThorsGroundRight != null)
                {
                    smashingGround = dlgt.ThorsGroundRight;
                }

                if (smashingGround != null)
                {
                    // Distances here are horizontal only. With distanceForSmashStart 1 and
                    // insideMarginForSmash 0.2, a gap of 0.5 leads to Returning, 1.5 to
                    // Approaching and 0.9 to Transitioning straight away.
                    if (IsGroundTooClose())
                    {
                        sMachine.CurrentState = State.Returning;
                    }
                    else if (IsGroundTooFar())
                    {
                        sMachine.CurrentState = State.Approaching;
                    }
                    else
                    {
                        sMachine.CurrentState = State.Transitioning;
                    }
                }
            }
        });

        sMachine.AddState(State.Returning, delegate
        {
            // Set while backing away from a tile that is too close, and cleared again by the exit
            // delegate.
            Character.IsMovingInOpositeDirection = true;
        }, delegate
        {
            if (Character.IsGrounded)
            {
                // Tile at x 10, facing left, start distance 1 gives destX 11, so the character
                // stands on the far side of its facing direction.
                var destX = smashingGround.transform.position.x + (Character.ToLeft ? settings.distanceForSmashStart : -settings.distanceForSmashStart);
                var newPos = Character.transform.position;
                newPos.y = Character.GroundY;
                newPos.x = Mathf.MoveTowards(newPos.x, destX, Character.horizontalSpeed * Time.deltaTime);
                Character.transform.position = newPos;
                // MoveTowards lands exactly on destX once within one step, so this check succeeds
                // on arrival.
                if (Mathf.Approximately(newPos.x, destX))
                {
                    sMachine.CurrentState = State.Transitioning;
                }
            }
            else
            {
                // Losing ground while backing off abandons the smash and also reverses facing,
                // unlike Approaching.
                sMachine.CurrentState = State.NotSmashing;
                Character.ToLeft = !Character.ToLeft;
            }
        }, delegate {

            Character.IsMovingInOpositeDirection = false;
        });

        sMachine.AddState(State.Approaching, delegate
        {

        }, delegate
        {
            if (Character.IsGrounded)
            {

                var destX = smashingGround.transform.position.x + (Character.ToLeft ? settings.distanceForSmashStart : -settings.distanceForSmashStart);
                var newPos = Character.transform.position;
                newPos.y = Character.GroundY;
                newPos.x = Mathf.MoveTowards(newPos.x, destX, Character.horizontalSpeed * Time.deltaTime);
                Character.transform.position = newPos;
                if (Mathf.Approximately(newPos.x, destX))
                {
                    sMachine.CurrentState = State.Transitioning;
                }
            }
            else
            {
                // Losing ground only drops back to idle; the direction is kept.
                sMachine.CurrentState = State.NotSmashing;
            }
        });

        sMachine.AddState(State.Transitioning, delegate
        {
            // Fires once on entry. The state has no exit delegate and stays active until EndSmash.
            dlgt.ActivateSmashAnimation();
        }, delegate
        {
            var destX = smashingGround.transform.position.x + (Character.ToLeft ? settings.distanceForSmashEnd : -settings.distanceForSmashEnd);
            var newPos = Character.transform.position;
            // Uses this component's tile-based GroundY, not the character's own ground height.
            newPos.y = GroundY;
            newPos.x = Mathf.MoveTowards(newPos.x, destX, settings.transitionSpeed * Time.deltaTime);
            Character.transform.position = newPos;
        });

        sMachine.CurrentState = State.NotSmashing;
    }

    public void EndSmash()
    {
        // With no tile chosen, only the reset and the ground search run.
        sMachine.CurrentState = State.NotSmashing;
        Character.FindGroundBelow();
        if (smashingGround != null)
        {
            GameObject go = GameObject.Instantiate(settings.destroyEffect, smashingGround.transform.position, Quaternion.identity) as GameObject;
            Level.DigOut(smashingGround, DigInitiator.Player);
            // The effect is removed one second after it spawns.
            GameObject.Destroy(go, 1);
        }
    }

    private bool IsGroundTooFar()
    {
        return Mathf.Abs(smashingGround.transform.position.x - Character.transform.position.x) > settings.distanceForSmashStart;
    }

    private bool IsGroundTooClose()
    {
        // Start distance 1 minus margin 0.2 means any gap under 0.8 counts as too close.
        return Mathf.Abs(smashingGround.transform.position.x - Character.transform.position.x) < settings.distanceForSmashStart - settings.insideMarginForSmash;
    }
}
