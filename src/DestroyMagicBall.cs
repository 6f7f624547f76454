/*
 * On state entry, destroys the object held by the animator's GameObjectReference component, if one
 * is set.
 */
using UnityEngine;

public class DestroyMagicBall : StateMachineBehaviour {
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        GameObject magicObj = animator.transform.GetComponent<GameObjectReference>().objInstance;
        if(magicObj != null) {
           Destroy(magicObj);
        }
    }
}
