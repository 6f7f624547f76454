/*
 * Keeps a pet drifting toward a character while a child transform swings back and forth in local
 * space between random targets. Start finds the character, sets the animator parameters and starts
 * the first swing. Each frame, Update eases the root toward the character's position, raised by
 * followerYOffset. Once the child passes its bound, Update calls SetupBuzz, which picks a new
 * target and bound, turns the child to face it and starts a Buzz coroutine. The coroutine and
 * Update share the target fields, so each SetupBuzz changes what any running Buzz reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetFlyingBuzzer : MonoBehaviour
{
    internal PatrollingCharacter character;

    public float followerYOffset;

    public float buzzSpeed = 1f; //buzz к движению
    public float maxBuzzX = 2;
    public float maxBuzzY = 0.5f;
    /// <summary>
    /// How far inside the max target the swing counts as reached; SetBoundPoint subtracts it on
    /// each axis, toward zero.
    /// </summary>
    private float border = 0.2f;

    public Transform buzzer;
    private GameObject follower;

    [Header("Animation")]
    public Animator flyerAnim;
    public float flyingAnimationSpeed = 1;
    public float idleAnimationSpeed = 1;

    /// <summary>
    /// Target of the previous swing; the distance from it to the new target scales the step size in
    /// Buzz.
    /// </summary>
    Vector2 buzzPrevTarget;
    Vector2 buzzMaxTarget;
    Vector2 buzzBound;

    // Use this for initialization
    void Start()
    {
        // If nothing has assigned character, the player singleton is used.
        if (character == null)
            character = Player.instance;
        flyerAnim.SetBool("flying", true);
        flyerAnim.SetFloat("flyingSpeed", flyingAnimationSpeed);
        flyerAnim.SetFloat("idleSpeed", idleAnimationSpeed);

        SetupBuzz();
    }

    // Update is called once per frame
    void Update()
    {
        if (ReachedBuzzTarget)
        {
            SetupBuzz();
        }
        // A Lerp factor of deltaTime covers that fraction of the remaining gap each frame, so the
        // pet slows as it nears the character.
        transform.position = Vector3.Lerp(transform.position, CharacterPosition, Time.deltaTime);
    }

    Vector2 CharacterPosition
    {
        get
        {
            return new Vector2(character.transform.position.x, character.transform.position.y + followerYOffset);
        }
    }

    Orientation GetBuzzOrientation()
    {
        // A target with x of zero or more counts as Right.
        return (buzzMaxTarget.x >= 0) ? Orientation.Right : Orientation.Left;
    }

    void FlipOrientation(Transform t)
    {
        Vector3 newScale = t.localScale;
        newScale.x *= -1;
        t.localScale = newScale;
    }

    void ChangeBuzzerDirection(Orientation dir)
    {
        // Left means a positive x scale and Right a negative one; the child is flipped only when
        // its scale sign disagrees.
        if (dir == Orientation.Left && buzzer.localScale.x < 0)
            FlipOrientation(buzzer);
        else if (dir == Orientation.Right && buzzer.localScale.x > 0)
            FlipOrientation(buzzer);
    }

    bool ReachedBuzzTarget
    {
        get
        {
            // Only x is tested, against the bound on the target's side. For example, target x 1.5
            // gives bound 1.3, reached once localPosition.x exceeds 1.3.
            if (buzzMaxTarget.x > 0)
                return buzzer.localPosition.x > buzzBound.x;
            return buzzer.localPosition.x < buzzBound.x;
        }
    }

    IEnumerator Buzz()
    {
        while (!ReachedBuzzTarget)
        {
            // The step shrinks as the previous-to-new target distance grows: buzzSpeed 1, distance
            // 2 and deltaTime 0.02 give a step of 0.01.
            buzzer.localPosition = Vector2.MoveTowards(buzzer.localPosition,
                buzzMaxTarget,
                Time.deltaTime * buzzSpeed / Vector2.Distance(buzzPrevTarget, buzzMaxTarget));
            yield return new WaitForEndOfFrame();
        }
    }

    Vector2 SetMaxTarget()
    {
        // The side follows the child's current x. With maxBuzzX 2 and x above 0, both ends are -2,
        // so x is exactly -2. With x at or below 0, x ranges from -2 to 2. Y uses the same test on
        // x.
        float xBound = (buzzer.localPosition.x > 0) ? -maxBuzzX : maxBuzzX;
        float yBound = (buzzer.localPosition.x > 0) ? -maxBuzzY : maxBuzzY;

        float minBound = (xBound > 0) ? -xBound : xBound;
        float maxBound = (yBound > 0) ? -yBound : yBound;

        return new Vector2(Random.Range(minBound, xBound), Random.Range(maxBound, yBound));
    }

    Vector2 SetBoundPoint()
    {
        // A target of (1.5, -0.3) gives a bound of (1.3, -0.1).
        float xBound = (buzzMaxTarget.x > 0) ? buzzMaxTarget.x - border : buzzMaxTarget.x + border;
        float yBound = (buzzMaxTarget.y > 0) ? buzzMaxTarget.y - border : buzzMaxTarget.y + border;
        return new Vector2(xBound, yBound);
    }

    void SetupBuzz()
    {
        // The old target must be saved before it is replaced. The bound and facing come from the
        // new target before the coroutine starts.
        buzzPrevTarget = buzzMaxTarget;
        buzzMaxTarget = SetMaxTarget();
        buzzBound = SetBoundPoint();
        ChangeBuzzerDirection(GetBuzzOrientation());
        StartCoroutine(Buzz());
    }
}
