/*
 * Armour-piercing projectile that, unless the player is celebrating, spawns a one-second hit
 * effect and the on-player stun object at the hit point and activates the player's stun.
 */
using UnityEngine;

public class StunProjectileMagicBall : TrailedProjectile
{
    [Header("Stun Settings")]
    public GameObject onPlayerObjectPrefab;

    [Header("Effects")]
    public GameObject[] effects;

    internal override void OnHit(Player c)
    {
        base.OnHit(c);

        if (!c.isCelebrating)
        {
            // Only the first entry of effects is used, so the array needs at least one element.
            var f = Instantiate(effects[0], transform.position, Quaternion.identity);
            Destroy(f, 1f);

            var obj = Instantiate(onPlayerObjectPrefab, transform.position, Quaternion.identity);
        }
    }

    internal override void Perform(Player c)
    {
        if (!c.isCelebrating)
        {
            c.ActivateStun();
        }
    }

    internal override bool PiercesArmour => true;
}
