/*
 * A pickup whose pick-up only logs a message, skipping the base effect and score.
 */
using UnityEngine;

public class PickUpDirt : PickUpItem
{

    public override void OnPickUp(Character picker, Vector3 position)
    {
        Debug.Log("Dirt Picked up");
    }

    
}
