/*
 * Moves the object horizontally each frame at `speed`, in the direction its transform faces. It
 * tracks the grid cell it is in so it can stop against blocked cells, and linecasts along each
 * frame's step to detect a hit. On a hit it snaps to the hit object's x, spawns a short-lived
 * effect, passes itself to `Player.instance.HandleHit` and destroys itself. On a block, or once
 * past x = -0.5, it shows the effect and is destroyed. Subclasses override `Perform` and
 * `PiercesArmour` to change what a hit does.
 */
using UnityEngine;
using UnityEngine.Events;

public class Projectile : MonoBehaviour {
	public float speed;
	Coordinates myCoor;
	public bool ToLeft { get; private set; }
	internal GameObject hitEffectPrefab;
	protected SpriteRenderer renderer;
	protected UnityEvent ProjectileDestroyed = new UnityEvent();

    internal virtual void Start()
    {
        // Direction is fixed once at spawn: a transform turned to face left has a negative
        // right.x.
        ToLeft = transform.right.x < 0;
        myCoor = new Coordinates(transform.position);

        // Checks the cell next to the spawn cell in the direction of travel, so a projectile fired
        // point-blank into a blocked cell never moves.
        var c = myCoor;
        c.x += ToLeft ? -1 : 1;
        if (BlockingManager.IsBlocked(c, (ToLeft ? ApproachDirection.Left : ApproachDirection.Right), BlockingManager.BlockedObjectType.Projectile))
        {
            DestroyProjectile();
            ProjectileDestroyed.Invoke();

            // The renderer is hidden because `Destroy` only takes effect at the end of the frame,
            // so the sprite could otherwise still be drawn.
            renderer = GetComponent<SpriteRenderer>();
            if (renderer)
            {
                renderer.enabled = false;
            }
        }
    }
    protected float DeltaX
	{
		get
		{
			var dx = speed * Time.deltaTime;
			return ToLeft ? -dx : dx;
		}
	}
	protected Vector2 GetNextPosition()
	{
		var pos = transform.position;
		pos.x += DeltaX;
		return pos;
	}

    internal virtual void Update()
    {
		var a = (Vector2) transform.position;
		var b = GetNextPosition();
        var coord = new Coordinates(b);
        var wasBlocked = false;

        // The blocking query runs only when the step crosses into a new cell, not on every frame.
        if (coord != myCoor)
        {    
            if (BlockingManager.IsBlocked(coord, (ToLeft ? ApproachDirection.Left : ApproachDirection.Right), BlockingManager.BlockedObjectType.Projectile))
            {
                wasBlocked = true;
                // Stops half a unit short of the blocked cell's position on the side it came from,
                // e.g. 2.5 when moving right into a cell at x = 3.
                b.x = coord.ToPos().x + (ToLeft ? 0.5f : -0.5f);
            }
            myCoor = coord;
        }

        // Only colliders on the layers in this mask count as hits.
        var hit = Physics2D.Linecast(a, b, 1024);
        
		if (hit.transform != null)
		{
			transform.position = new Vector2(hit.transform.position.x, transform.position.y);
			HitEffect();
			OnHit(Player.instance);
		}
        else if (wasBlocked || b.x < -0.5f)
        {
            HitEffect();
            DestroyProjectile();
        }
		else
		{
			transform.position = b;
		}

	}
	internal virtual void DestroyProjectile()
	{
		Object.Destroy(gameObject);
	}

	internal virtual void OnHit(Player c)
	{
		c.HandleHit(this);
		DestroyProjectile();
	}

	internal virtual void Perform(Player c)
	{
		c.OnDeath(DeathType.Shot);
	}

	internal virtual bool PiercesArmour
	{
		get
		{
			return false;
		}
	}

	public void HitEffect()
	{
		if (hitEffectPrefab != null)
		{
			var obj = Instantiate(hitEffectPrefab, transform.position, Quaternion.identity);
			obj.transform.localScale = hitEffectPrefab.transform.localScale;
			Destroy(obj, 2f);
		}
	}
}
