/*
 * Animator state behaviour that switches the model to the gas-puff sprite on entry.
 */
using UnityEngine;

public class GasPuff : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
        sprites.ChangeSpriteState((sbyte)PlayerSprite.GAS_PUFF);
    }
}
