/*
 * Animator state behaviour that shows the looping celebrate sprite on entry and clears the
 * "pickup" bool on exit.
 */
using UnityEngine;

public class CelebrateEnter : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
				ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
				sprites.ChangeSpriteState((sbyte)PlayerSprite.CELEBRATE_LOOP);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Resetting the flag on exit keeps the pickup transition from firing again.
        animator.SetBool("pickup", false);
    }
}
