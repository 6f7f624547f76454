/*
 * Animator state behaviour that picks the exhausted sprite from the animator's "deathType"
 * integer.
 */
using UnityEngine;

public class DefaultExaust : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
        // deathType 1 or 2 selects the epic-fail variant, and every other value gets the plain
        // exhausted sprite.
        if (animator.GetInteger("deathType") == 1 || animator.GetInteger("deathType") == 2)
            sprites.ChangeSpriteState((sbyte)PlayerSprite.EXHAUSTED_EPIC_FAIL);
        else
            sprites.ChangeSpriteState((sbyte)PlayerSprite.EXHAUSTED);
    }
}
