/*
 * Animator state behaviour declaring a timing enum and an empty state-entry callback.
 */
using UnityEngine;

public class MapPlayerRunBehaviour : StateMachineBehaviour {
    public enum Timing { OnEnter, OnExit }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }
}
