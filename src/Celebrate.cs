/*
 * Animator state behaviour that shows the celebrate sprite while the state runs, then switches to
 * the looping celebrate sprite on exit so the pose carries on after the state ends.
 */
using UnityEngine;

public class Celebrate : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
		sprites.ChangeSpriteState((sbyte)PlayerSprite.CELEBRATE);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
		sprites.ChangeSpriteState((sbyte)PlayerSprite.CELEBRATE_LOOP);
    }
}
