/*
 * On each state entry, adds one to the animator's "current stars" integer and reports the new
 * count to the map animator, if one exists.
 */
using UnityEngine;

public class LevelStarsStateBehaviour : StateMachineBehaviour {

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		var stars = animator.GetInteger("current stars") + 1;
		animator.SetInteger("current stars", stars);
		if (MapAnimator.instance != null) {
			MapAnimator.instance.StarsAnimationEnded(stars);
		}
	}
}
