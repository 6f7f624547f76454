/*
 * Animator state behaviour that mutes animator layer 2 and shows the held mug before drinking
 * starts.
 */
using UnityEngine;

public class DrinkCoffeePrep : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
					animator.SetLayerWeight(2, 0);
					PlayerMapDrinkingMug.instance.ToggleDrinking(false);
    }
}
