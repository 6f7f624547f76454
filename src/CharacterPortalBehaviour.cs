/*
 * Animator state behaviour for portal appear and disappear states that keeps two animator bools in
 * step.
 */
using UnityEngine;

public class CharacterPortalBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// Set per state in the Animator; it picks which pair of flags this behaviour touches.
    /// </summary>
    public State state;

    /// <summary>
    /// Entering one phase clears the other phase's completion flag, so a stale "appeared" or
    /// "disappeared" value cannot drive a transition.
    /// </summary>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (state == State.Appear)
        {
            animator.SetBool(Strings.AnimatorParameters.HasDisappeared, false);
        } else if (state == State.Disappear)
        {
            animator.SetBool(Strings.AnimatorParameters.HasAppeared, false);
        }
    }

    /// <summary>
    /// A phase's completion flag is only set once its state is left.
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (state == State.Appear)
        {
            animator.SetBool(Strings.AnimatorParameters.HasAppeared, true);
        }
        else if (state == State.Disappear)
        {
            animator.SetBool(Strings.AnimatorParameters.HasDisappeared, true);
        }
    }

    public enum State
    {
        Appear,
        Disappear
    }
}
