/*
 * On state entry, marks the MapGateExplode on the animator's object as having its unlock
 * initiated.
 */
using UnityEngine;

public class MapGateExplodeInitiateUnlock : StateMachineBehaviour {
    MapGateExplode gate;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        gate = animator.GetComponent<MapGateExplode>();
        gate.unlockInitiated = true;
    }

}
