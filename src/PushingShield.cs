/*
 * An accessory pickup that swaps in destroyEffect as its pick-up effect before the base handling
 * runs.
 */
using UnityEngine;

public class PushingShield : AccessoryPickup
{
    public GameObject destroyEffect;

    public override void OnPickUp(Character picker, Vector3 position)
    {
        pickUpEffect = destroyEffect;
        base.OnPickUp(picker, transform.position);
    }
    
    
}
