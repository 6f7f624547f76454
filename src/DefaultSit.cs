/*
 * Animator state behaviour that picks the sit sprite from the animator's "deathType" integer.
 */
using UnityEngine;

public class DefaultSit : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
        // Only deathType 2 shows the death sprite, and any other value gets the idle sit sprite.
        if (animator.GetInteger("deathType") == 2)
            sprites.ChangeSpriteState((sbyte)PlayerSprite.DEATH);
        else
            sprites.ChangeSpriteState((sbyte)PlayerSprite.IDLE_SIT);
    }
}
