/*
 * Deactivates the animator's game object as soon as this state is entered.
 */
using UnityEngine;

public class MapGateBehaviour : StateMachineBehaviour {

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.SetActive(false);
    }

}
