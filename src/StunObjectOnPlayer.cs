/*
 * Stun visual attached to the player. Start parents it to the player, mirrors it to the facing
 * direction, sets the animator's stun parameters and adds a countdown timer child. On the first
 * frame after the stun end time, or once the player is dead, Update detaches the object, schedules
 * its destruction after destroyDelay and sets isEnding for subclasses.
 */
using UnityEngine;

public class StunObjectOnPlayer : MonoBehaviour
{
    public Vector2 spawnPosition = Vector2.zero;
    public Vector3 spawnScale = Vector3.one;
    public float destroyDelay;
    public int stunType;

    [Header("Timer")]
    public GameObject timerPrefab;
    public Vector2 timerPosition;
    private GameObject timer;
    private bool hasAnimator;

    internal bool isRemoved;
    internal bool isEnding;

    internal virtual void Start()
    {
        transform.SetParent(Player.instance.transform);
        transform.localPosition = spawnPosition;

        // Facing sign: -1 for left and 1 for right; it also mirrors the timer's x offset below.
        var what = Player.instance.ToLeft ? -1 : 1;
        transform.localScale = new Vector3(what, spawnScale.y, spawnScale.z);
        Player.instance.stunType = stunType;
        Player.instance.mainAnimator.SetBool("stunned", true);
        Player.instance.mainAnimator.SetInteger("stunType", stunType);
        timer = Instantiate(timerPrefab, transform.position, Quaternion.identity);
        timer.transform.SetParent(transform);
        timer.transform.localPosition = new Vector2(timerPosition.x * what, timerPosition.y);
        timer.transform.localScale = Vector3.one * 0.06f;

        hasAnimator = GetComponentInChildren<Animator>() != null;
    }

    internal virtual void Update()
    {
        if (Time.time > Player.instance.stunEndTime || Player.instance.IsDead)
        {
            if (!isRemoved)
            {
                // Detached so it stays in place rather than following the player while it lingers.
                transform.parent = null;
                Destroy(gameObject, destroyDelay);
                isRemoved = true;

                isEnding = true;

                Player.instance.mainAnimator.SetBool("stunned", false);

                Destroy(timer);
            }
        }
    }

}
