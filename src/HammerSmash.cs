/*
 * Animator state behaviour that ends the smash when the hammer state is left.
 */
using UnityEngine;

public class HammerSmash : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        // Searches this animator's object and its parents for a ground-smashing character.
        animator.GetComponentInParent<IGroundSmashingCharacter>().GroundSmashingComponent.EndSmash();
    }
}
