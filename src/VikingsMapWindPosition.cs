/*
 * On state entry, moves the object to its parent's position plus a random Y offset between minY
 * and maxY, with z set to 0.
 */
using UnityEngine;

public class VikingsMapWindPosition : StateMachineBehaviour {
    public float minY;
    public float maxY;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Vector2 tmp = animator.transform.parent.position;
        tmp.y += Random.Range(minY, maxY);
        animator.transform.position = tmp;
    }

}
