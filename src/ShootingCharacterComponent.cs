/*
 * Lets a patrolling character decide whether it can shoot the player, then spawn a projectile.
 * CanShootPlayer checks game start, same row, grounding, facing and life, then scans the ground
 * tiles between both for line of sight. CreateProjectile spawns the prefab on the facing side and
 * keeps IsShooting true until the projectile reference reads as null.
 */
using UnityEngine;

public class ShootingCharacterComponent : CharacterComponent
{
    private ProjectilePrefab Settings { get; set; }

    private bool _isShooting;

    private Projectile projectile;

    public ShootingCharacterComponent(IShootingCharacter character, ProjectilePrefab settings)
    {
        // Casting through object with "as" leaves Character null when the argument is not a
        // PatrollingCharacter.
        Character = (object) character as PatrollingCharacter;

        Settings = settings;
    }

    public bool CheckLineOfSight()
    {
        var from = Character.Location.x;
        var y = Character.Location.y;
        var to = Player.instance.Location.x;
        var max = Mathf.Max(from, to);
        var min = Mathf.Min(from, to);
        // Checks every column from min to max inclusive, both ends included; for x 3 and 7 that is
        // 3 through 7. Empty tiles are skipped, and any non-loophole tile blocks the shot.
        for (var i = min; i <= max; i++)
        {
            var ground = Level.Ground(i, y);
            if (ground == null)
            {
                continue;
            }
            if (ground.Type != GroundType.Loophole)
            {
                return false;
            }
        }
        return true;
    }

    public bool CanShootPlayer()
    {
        if (!GameManager.instance.DidGameStart)
        {
            return false;
        }
        var sameY = Character.Location.y == Player.instance.Location.y;
        var grounded = Character.IsGrounded;
        var playerOnLeft = Player.instance.transform.position.x < Character.transform.position.x;
        if (sameY && grounded && playerOnLeft == Character.ToLeft && !Character.IsDead)
        {
            return CheckLineOfSight();
        }
        return false;
    }

    public bool IsShooting
    {
        get
        {
            // The old flag is returned before clearing, so the first read after the projectile is
            // gone still yields true.
            var result = _isShooting;
            if (projectile == null)
            {
                _isShooting = false;
            }
            return result;
        }
        private set
        {
            _isShooting = value;
        }
    }

    public void CreateProjectile()
    {
        var leftSpawnPosition = (Vector3) Settings.leftSpawnPosition;
        var rotation = Settings.rotation;
        var scale = Settings.scale;
        // The spawn offset is stored for facing left; facing right mirrors its x instead of
        // turning 180 degrees.
        if (Character.ToLeft)
        {
            rotation.y += 180f;
        }
        else
        {
            leftSpawnPosition.x = -leftSpawnPosition.x;
        }

        var go = Object.Instantiate(Settings.prefab, Character.mainAnimator.transform.position + leftSpawnPosition * Character.mainAnimator.transform.parent.localScale.x, Quaternion.Euler(rotation));
        go.transform.localScale = scale;
        go.transform.eulerAngles = rotation;
        
        projectile = go.GetComponent<Projectile>();
        projectile.hitEffectPrefab = Settings.hitEffectPrefab;
        IsShooting = true;
    }
}
