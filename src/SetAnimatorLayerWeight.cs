/*
 * Applies a fixed weight to one animator layer, plus an optional trigger, on state entry or on
 * state exit as onStateEnter selects. Entry also stores the animator that the ramping coroutines
 * below read and write.
 */
using UnityEngine;
using System.Collections;

public class SetAnimatorLayerWeight : StateMachineBehaviour {

    public int layerIdx;
	Animator anim;
    public bool onStateEnter = true;
	public float layerWeight = 1;
    /// <summary>
    /// Left empty, no trigger is set.
    /// </summary>
    public string trigger = string.Empty;
    [Header("Blend")]
	public float blendSpeed = 1f;
	public bool blendOnEnter;
	public bool blendOnExit;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		anim = animator;
		if (onStateEnter) {
			animator.SetLayerWeight(layerIdx, layerWeight);
            if (trigger != string.Empty)
                animator.SetTrigger(trigger);
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (!onStateEnter) {
			animator.SetLayerWeight(layerIdx, layerWeight);
            if (trigger != string.Empty)
                animator.SetTrigger(trigger);
        }
	}

	/// <summary>
	/// Ramps up from 0 by blendSpeed per second until the layer reads 1 or more; with blendSpeed 2
	/// this takes about half a second.
	/// </summary>
	private IEnumerator BlendLayerOnEnter() {
		float w = 0;

		while (true) {
			if (anim.GetLayerWeight(layerIdx) >= 1) break;
			else {
				w += Time.deltaTime * blendSpeed;
				anim.SetLayerWeight(layerIdx, w);
			}
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator BlendLayerOnExit() {
		float w = 1;

		while (true) {
			if (anim.GetLayerWeight(layerIdx) <= 0) break;
			else {
				w -= Time.deltaTime * blendSpeed;
				anim.SetLayerWeight(layerIdx, w);
			}
			yield return new WaitForEndOfFrame();
		}
	}
}
