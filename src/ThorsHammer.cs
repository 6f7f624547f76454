/*
 * After the base pick-up, sets the weight of the picker's animator layer 1 to full.
 */
using UnityEngine;

public class ThorsHammer : AccessoryPickup
{
    public override void OnPickUp(Character picker, Vector3 position)
    {
        base.OnPickUp(picker, transform.position);
        picker.mainAnimator.SetLayerWeight(1, 1f);
    }
}
