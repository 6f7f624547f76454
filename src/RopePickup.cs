/*
 * After the base pick-up, raises the count of the item the picker is carrying, so the picker must
 * be an accessory owner.
 */
using UnityEngine;

public class RopePickup : AccessoryPickup
{
   public override void OnPickUp(Character picker, Vector3 position)
    {
        base.OnPickUp(picker, transform.position);
        
       ((picker as Accessory.IOwner).Carrying.Item as Accessory.ICountable).IncreaseCount();
    }
}
