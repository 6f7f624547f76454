/*
 * Plays a portal animation in place of an actor's main animator and tells the owner when it ends.
 * AppearFrom and DisappearInto hide the character's main animator, show the portal animator facing
 * the character's way, fire its trigger and enter a waiting state. Each Update then polls an
 * animator bool; once it is true, visibility is restored and the matching owner callback runs. The
 * owner must also be an ActorCharacter (and so an ActorOld), since the main animator and
 * Orientation are read from it.
 */
using UnityEngine;
using Gamelogic.Extensions;

public class ActorComponentPortal : ActorComponent
{
    internal enum States
    {
        None,
        Appearing,
        Disappearing,
    }

    public interface IOwner
    {
        ActorComponentPortal Portal { get; }

        void OnAppearedFromPortal();
        void OnDisappearedIntoPortal();
    }

    Animator animator;
    internal IOwner owner;
    StateMachine<States> portalSMachine = new StateMachine<States>();
    ActorCharacter character;
    Orientation _orientation;

    /// <summary>
    /// portalGO must be the object carrying the portal Animator; its active state is left as it was
    /// found.
    /// </summary>
    public ActorComponentPortal(GameObject portalGO, IOwner owner)
        : base(owner as ActorOld)
    {
        // Instantiating an animation even if it's inactive enables it.
        bool changed = false;
        if (portalGO.activeInHierarchy == false)
        {
            portalGO.SetActive(true);
            changed = true;
        }

        animator = portalGO.GetComponent<Animator>();

        // Restore GO active state to the original value (false).
        if (changed)
        {
            portalGO.SetActive(false);
        }

        this.owner = owner;
        character = owner as ActorCharacter;

        SetupPortalSMachine();
    }

    internal void Update()
    {
        portalSMachine.Update();
    }

    internal void AppearFrom()
    {
        EnablePortal();
        animator.SetTrigger(Strings.AnimatorParameters.Appear);
        portalSMachine.CurrentState = States.Appearing;
    }

    internal void DisappearInto()
    {
        EnablePortal();
        animator.SetTrigger(Strings.AnimatorParameters.Disappear);
        portalSMachine.CurrentState = States.Disappearing;
    }

    /// <summary>
    /// Mirrors the portal around the character by negating x scale and x position, only when moving
    /// to or from Right.
    /// </summary>
    internal void SetOrientation(Orientation dir)
    {
        if (_orientation == dir) { return; }
        var pos = animator.transform.localPosition;
        var scale = animator.transform.localScale;
        // Example: from Left to Right, scale.x 1 becomes -1 and pos.x 0.5 becomes -0.5; back to
        // Left flips both again; a change between two values that are neither Right leaves both as
        // they are.
        scale.x = dir == Orientation.Right || _orientation == Orientation.Right ? -scale.x : scale.x;
        pos.x = dir == Orientation.Right || _orientation == Orientation.Right ? -pos.x : pos.x;
        animator.transform.localScale = scale;
        animator.transform.localPosition = pos;
        _orientation = dir;
    }

    /// <summary>
    /// Portal and main animator are swapped so only one is visible while the animation plays.
    /// </summary>
    private void EnablePortal(bool setOrientation = false)
    {
        character.mainAnimator.gameObject.SetActive(false);
        animator.gameObject.SetActive(true);
        SetOrientation(character.Orientation);
    }

    /// <summary>
    /// appeared decides whether the main animator comes back; the portal is hidden either way, and
    /// the state goes to None first so polling stops before the owner callback runs.
    /// </summary>
    private void OnPortalFinished(bool appeared)
    {
        portalSMachine.CurrentState = States.None;
        character.mainAnimator.gameObject.SetActive(appeared);
        animator.gameObject.SetActive(false);
        if (appeared) { owner.OnAppearedFromPortal(); }
        else { owner.OnDisappearedIntoPortal(); }
    }

    private void SetupPortalSMachine()
    {
        portalSMachine.AddState(States.Appearing,
            () => { },
            () =>
            {
                // Checked on every Update; the Appearing state ends only when the animator reports
                // this bool true.
                if (animator.GetBool(Strings.AnimatorParameters.HasAppeared))
                {
                    OnPortalFinished(true);
                }
            });

        portalSMachine.AddState(States.Disappearing,
            () => { },
            () =>
            {
                // Same polling as Appearing, ending in OnPortalFinished(false) so the main
                // animator stays hidden.
                if (animator.GetBool(Strings.AnimatorParameters.HasDisappeared))
                {
                    OnPortalFinished(false);
                }
            });

        portalSMachine.AddState(States.None);
        portalSMachine.CurrentState = States.None;
    }
}
