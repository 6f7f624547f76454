/*
 * Deactivates the animator's game object when this state is exited.
 */
using UnityEngine;

public class MapGateBehaviourGoldmine : StateMachineBehaviour {

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		animator.gameObject.SetActive(false);
	}

}
