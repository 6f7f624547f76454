/*
 * Projectile that stretches a trail from its spawn point to its current position and removes the
 * trail when the projectile is destroyed.
 */
using UnityEngine;

public class TrailedProjectile : Projectile
{
    [Header("Trail")]
    public GameObject trailPrefab;
    public DelimitedTrail trail;
    public float trailWidth = 1f;

    bool _spawnTrail = true;

    internal override void Start()
    {
        // Registered before base.Start so that a projectile destroyed during its own start spawns
        // no trail.
        ProjectileDestroyed.AddListener(() => _spawnTrail = false);

        base.Start();

        if (_spawnTrail)
        {
            var g = Instantiate(trailPrefab, transform.position, Quaternion.identity);
            trail = g.GetComponent<DelimitedTrail>();
            trail.transform.localScale = transform.localScale;
            // The trail takes the projectile's x and z scale, with trailWidth as its y.
            trail.transform.localScale = new Vector3(trail.transform.localScale.x, trailWidth, trail.transform.localScale.z);
            trail.start.transform.position = transform.position;
        }
    }

    internal override void Update()
    {
        base.Update();

        trail.end.transform.position = transform.position;
    }

    internal override void DestroyProjectile()
    {
        base.DestroyProjectile();

        if (trail != null)
        {
            Destroy(trail.gameObject);
        }
    }
}
