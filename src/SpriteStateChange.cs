/*
 * Animator state behaviour that applies an inspector-chosen sprite state on entry.
 */
using UnityEngine;

public class SpriteStateChange : StateMachineBehaviour
{
	public int spriteStateIndex;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
		// The unchecked sbyte cast keeps only the low 8 bits, so indices must stay within -128 to
		// 127. For example, 200 becomes -56.
		sprites.ChangeSpriteState((sbyte)spriteStateIndex);
	}
}
