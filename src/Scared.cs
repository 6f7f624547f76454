/*
 * Animator state behaviour that fetches the model's sprites on entry but changes no sprite state.
 */
using UnityEngine;

public class Scared : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
	}
}
