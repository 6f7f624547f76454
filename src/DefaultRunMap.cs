/*
 * Animator state behaviour that switches the map model to the idle sprite on entry.
 */
using UnityEngine;

public class DefaultRunMap : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
		sprites.ChangeSpriteState((sbyte)PlayerSprite.IDLE);
	} 
}
