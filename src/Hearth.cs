/*
 * A pickup whose pick-up only logs a message, skipping the base effect and score.
 */
using UnityEngine;

public class Hearth : PickUpItem
{
    public int howManyPoints = 1;
    public override void OnPickUp(Character picker, Vector3 position)
    {
        Debug.Log("Player gained " + howManyPoints + " lives");
    }
}
