/*
 * Starts the unlock animation of the ChampaFirefly found under the gate on state entry. On exit,
 * it reparents that firefly to its pedestal, then deactivates the gate.
 */
using UnityEngine;

public class MapGateBehaviourChampa : StateMachineBehaviour {
    /// <summary>
    /// Found on entry and reused on exit, so exit depends on entry having run first.
    /// </summary>
    private ChampaFirefly firefly;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        firefly = animator.transform.GetComponentInChildren<ChampaFirefly>();
        firefly.TriggerUnlockAnimation();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        firefly.transform.SetParent(firefly.pedestal);
        animator.gameObject.SetActive(false);

    }

}
