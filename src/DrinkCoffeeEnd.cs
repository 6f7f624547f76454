/*
 * Animator state behaviour that hides both mug sprites when drinking ends and restores animator
 * layer 2 to full weight.
 */
using UnityEngine;

public class DrinkCoffeeEnd : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerMapDrinkingMug.instance.ToggleBoth(false);

        animator.SetLayerWeight(2, 1);
    }
}
