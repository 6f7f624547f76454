using UnityEngine;

public class SquashedIsRolledOver : StateMachineBehaviour
{
    /// <summary>
    /// Moves from the squashed model back to the main model and starts its death state with the
    /// Squash death type.
    /// </summary>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var mainAnimator = Player.instance.mainAnimator;
        mainAnimator.gameObject.SetActive(true);
        mainAnimator.SetTrigger("death");
        mainAnimator.SetInteger("deathType", (int)DeathType.Squash);
    }
}
