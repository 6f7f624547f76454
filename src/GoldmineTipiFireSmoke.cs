/*
 * Hooks the exit of an animator state but takes no action there.
 */
using UnityEngine;

public class GoldmineTipiFireSmoke : StateMachineBehaviour {
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {		
	}    	    
}
