/*
 * Deactivates the animator's whole game object as soon as the state is left.
 */
using UnityEngine;

public class DeactivateOnExit : StateMachineBehaviour {
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.SetActive(false);
    }
}
