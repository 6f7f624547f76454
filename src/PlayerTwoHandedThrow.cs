/*
 * Animator state behaviour whose enter and exit overrides are empty, so it has no effect on the
 * state.
 */
using UnityEngine;

public class PlayerTwoHandedThrow : StateMachineBehaviour
{
    private float _storedSpeed;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
