using UnityEngine;

public class MagicBall : TrailedProjectile
{
    [Header("Effects")]
    public GameObject[] effects;
    
    // Hits on life change and instatiates a life lost effect
    internal override void OnHit(Player c)
    {
        base.OnHit(c);
        var start = Instantiate(effects[0], transform.position, Quaternion.identity);
        Destroy(start, 1f);
    }
}
