/*
 * Animator state behaviour that shows the coffee sprite and the drinking mug while the state runs,
 * then goes back to idle with the held mug on exit.
 */
using UnityEngine;

public class DrinkCoffee : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
        sprites.ChangeSpriteState((sbyte)PlayerSprite.COFFEE);
        
        // Shows the drinking mug and hides the held one via the shared mug singleton.
        PlayerMapDrinkingMug.instance.ToggleDrinking(true);
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ModelSprites sprites = animator.gameObject.GetComponent<ModelSprites>();
        sprites.ChangeSpriteState((sbyte)PlayerSprite.IDLE);

        PlayerMapDrinkingMug.instance.ToggleDrinking(false);
    }
}
