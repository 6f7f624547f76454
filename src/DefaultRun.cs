/*
 * Animator state behaviour that picks the run-state sprite from the player's state.
 */
using UnityEngine;

public class DefaultRun : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	    // When the player is dead, nothing is changed and the current sprite stays.
	    if (Player.instance.IsDead)
	        return;
	    ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
			
		// Near the gate the celebrate loop is shown instead of idle.
		if(Player.instance.IsNearGate)
			sprites.ChangeSpriteState((sbyte)PlayerSprite.CELEBRATE_LOOP);
        else
			sprites.ChangeSpriteState((sbyte)PlayerSprite.IDLE);
	}
}
