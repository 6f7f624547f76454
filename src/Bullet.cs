/*
 * A trailed projectile that runs the base Start, then spawns effects[0] and effects[1] at its
 * position and removes them after 0.5 s and 2 s, so the effects array needs two entries.
 */
using UnityEngine;

public class Bullet : TrailedProjectile
{
    [Header("Effects")]
    public GameObject[] effects;

    // Start is called before the first frame update
    internal override void Start()
    {
        base.Start();
        var startEffect = Instantiate(effects[0], transform.position, Quaternion.identity);
        Destroy(startEffect, .5f);
        var trailEffect = Instantiate(effects[1], transform.position, Quaternion.identity);
        Destroy(trailEffect, 2f);
    }
}
