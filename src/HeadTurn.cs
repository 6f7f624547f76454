/*
 * Animator state behaviour that shows the look sprite for the head-turn state and returns the
 * model to idle on exit.
 */
using UnityEngine;

public class HeadTurn : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
        sprites.ChangeSpriteState((sbyte)PlayerSprite.LOOK);
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
		sprites.ChangeSpriteState((sbyte)PlayerSprite.IDLE);
	}
}
