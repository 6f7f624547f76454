/*
 * Animator state behaviour that hides the player's squashed model when the main model's
 * rolled-over state begins.
 */
using UnityEngine;

public class MainIsRolledOver : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        Player.instance.squashedAnimator.gameObject.SetActive(false);
	}
}
