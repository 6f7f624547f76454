/*
 * On state entry, activates the object held by the animator's GameObjectReference component.
 */
using UnityEngine;

public class MapGateActivateOpened : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {		
		animator.GetComponent<GameObjectReference>().obj.SetActive(true);
	}
}
