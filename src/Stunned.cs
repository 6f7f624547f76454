/*
 * Animator state behaviour that switches the model to the stunned sprite on entry.
 */
using UnityEngine;

public class Stunned : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
        sprites.ChangeSpriteState((sbyte)PlayerSprite.STUNNED);
    }
}
