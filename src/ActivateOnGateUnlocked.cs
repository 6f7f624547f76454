/*
 * Animator state behaviour that takes no action when its state exits.
 */
using UnityEngine;

public class ActivateOnGateUnlocked : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
