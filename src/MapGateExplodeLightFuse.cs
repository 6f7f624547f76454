/*
 * Lights the fuse of a referenced MapGateExplode once the state has been updating for more than
 * half a second.
 */
using UnityEngine;

public class MapGateExplodeLightFuse : StateMachineBehaviour {
    MapGateExplode gate;

    /// <summary>
    /// Neither value is reset on entry, so the fuse lights at most once per behaviour instance.
    /// </summary>
    float fuseLightDelay = 0.0f;
    bool fuseIsBurning = false;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        gate = animator.GetComponent<GameObjectReference>().obj.GetComponent<MapGateExplode>();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        fuseLightDelay += Time.deltaTime;
        if (fuseLightDelay > 0.5f && !fuseIsBurning) {
            fuseIsBurning = true;
            gate.fuse.Light();
        }
    }

}
