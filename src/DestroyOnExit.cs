/*
 * Destroys the animator's game object on state exit, but only while its "destroy" bool is true.
 */
using UnityEngine;

public class DestroyOnExit : StateMachineBehaviour {
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (animator.GetBool("destroy")) Destroy(animator.gameObject);
    }
}
