/*
 * Projectile whose impact plays out over one second. The first DestroyProjectile removes the ball
 * and spawns a short hit effect. After that the projectile keeps drifting without the base update
 * and then destroys itself.
 */
using UnityEngine;

public class Scream : Projectile
{
    public Transform wave;
    public GameObject ball;
    public GameObject hitEffect;

    private bool markedForDestruction;

    private void Awake()
    {
        // Detached so the wave no longer moves with the projectile.
        wave.SetParent(null);
    }

    internal override void Update()
    {
        if (markedForDestruction)
        {
            transform.position = GetNextPosition();
        }
        else
        {
            base.Update();
        }
    }

    internal override void DestroyProjectile()
    {
        if (!markedForDestruction)
        {
            Invoke("DestroyProjectileDelayed", 1f);
            Destroy(ball);

            var h = Instantiate(hitEffect, transform.position, Quaternion.identity);
            Destroy(h, 1f);

            markedForDestruction = true;
        }
    }

    private void DestroyProjectileDelayed()
    {
        Destroy(gameObject);
    }
}
