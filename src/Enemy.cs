using System;
using UnityEngine;

/// <summary>
/// Base of the level's enemies. An enemy dies once: from a block falling on it, or from whatever
/// calls OnDeath (the player's push, dynamite, shots). It then raises EnemyDestroyed, scores and is
/// removed after its death animation.
/// </summary>
public class Enemy : PatrollingCharacter
{
    /// <summary>
    /// Raised for every enemy that dies.
    /// </summary>
    public static event Action EnemyDestroyed;

    private const float REMOVE_DELAY = 1f;

    /// <summary>
    /// Where an enemy model goes inside the enemy: the prefab's own x and y, with a depth that each
    /// new model takes a tenth of a unit nearer the camera, so overlapping enemy models do not
    /// cut through each other.
    /// </summary>
    protected Vector3 LocalPosition2DFromPrefab(GameObject prefab)
    {
        Vector3 position = prefab.transform.localPosition;
        position.z = Level.Instance.currentEnemyZOffset;
        Level.Instance.currentEnemyZOffset -= 0.1f;
        return position;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (IsDead || !collision.collider.CompareTag("Ground"))
            return;

        // Same test as the player's squash: a block coming down from above.
        MovingGround ground = collision.collider.GetComponent<MovingGround>();
        if (ground != null && ground.VerticalSpeed > 0 && ground.transform.position.y > transform.position.y)
        {
            OnDeath(DeathType.Squash);
        }
    }

    internal override void OnDeath(DeathType type)
    {
        if (IsDead)
            return;

        base.OnDeath(type);

        // The body no longer touches anyone while its death plays.
        GetComponent<Collider2D>().enabled = false;
        mainAnimator.SetTrigger("death");
        GameAudio.Instance.PlayEnemyDeath();

        if (EnemyDestroyed != null)
        {
            EnemyDestroyed();
        }

        Level.IncreasePlaytimeScore(PlayTimeScore.Types.Enemy, transform.position);

        Destroy(gameObject, REMOVE_DELAY);
    }
}
