/*
 * Keeps a pet hovering beside and above a character with a two-state Idle/Flying machine. Start
 * places the pet at IdlePoint and registers the states. Update first turns the sprite toward the
 * character, then runs the machine. Idle switches to Flying when the character walks or the pet is
 * more than 0.1 from IdlePoint. Flying eases toward the point and returns to Idle once the
 * character stops and the pet is within 0.1. The animator's "flying" bool is set on entering each
 * state.
 */
using UnityEngine;
using Gamelogic.Extensions;

public class PetFlyingIdler : MonoBehaviour
{
    internal PatrollingCharacter character;

    /// <summary>
    /// Found among the children at Start; its transform is the one flipped for facing.
    /// </summary>
    private Animator flyerAnim;

    public float speed = 1f;
    /// <summary>
    /// x is the sideways distance from the character, with the side chosen in IdlePoint; y is the
    /// height above it.
    /// </summary>
    public Vector2 offset = new Vector2(0.75f, 1f);
    private float border = 0.2f;

    [Header("Animation")]
    public float flyingAnimationSpeed = 1;
    public float idleAnimationSpeed = 1;

    enum States
    {
        Idle,
        Flying,
    }

    private StateMachine<States> sMachine = new StateMachine<States>();

    // Use this for initialization
    void Start()
    {
        flyerAnim = GetComponentInChildren<Animator>();
        flyerAnim.SetFloat("flyingSpeed", flyingAnimationSpeed);
        flyerAnim.SetFloat("idleSpeed", idleAnimationSpeed);
        // Snapping to the idle point first means distance alone does not trigger a flight on the
        // first Idle update.
        transform.position = IdlePoint;

        SetupStateMachine();
    }

    // Update is called once per frame
    void Update()
    {
        ChangeFlyingDirection();
        sMachine.Update();
    }

    void SetupStateMachine()
    {
        sMachine.AddState(States.Idle, onEnter: () => { flyerAnim.SetBool("flying", false); },
                                onUpdate: () => {
                                    if (character.IsWalking || !ReachedTarget)
                                    {
                                        sMachine.CurrentState = States.Flying;
                                    }
                                }
        );
        sMachine.AddState(States.Flying, onEnter: () => { flyerAnim.SetBool("flying", true); },
                                onUpdate: () =>
                                {
                                    // The exit check runs before this frame's move, so the pet
                                    // still takes one more Lerp step on the frame it switches to
                                    // Idle.
                                    if (!character.IsWalking && ReachedTarget)
                                    {
                                        sMachine.CurrentState = States.Idle;
                                    }
                                    // With speed 1 at 60 fps, each frame covers about 1/60 of the
                                    // remaining gap. The approach is asymptotic, and the 0.1
                                    // threshold lets it end.
                                    transform.position = Vector3.Lerp(transform.position, IdlePoint, Time.deltaTime * speed);
                                });
        sMachine.CurrentState = States.Idle;
    }

    bool ReachedTarget
    {
        get
        {
            return Vector2.Distance(transform.position, IdlePoint) <= 0.1f;
        }
    }

    void FlipOrientation(Transform t)
    {
        Vector3 newScale = t.localScale;
        newScale.x *= -1;
        t.localScale = newScale;
    }

    void ChangeOrientation(Orientation dir)
    {
        if (dir == Orientation.Left && flyerAnim.transform.localScale.x < 0)
            FlipOrientation(flyerAnim.transform);
        else if (dir == Orientation.Right && flyerAnim.transform.localScale.x > 0)
            FlipOrientation(flyerAnim.transform);
    }

    void ChangeFlyingDirection()
    {
        // When the x positions are equal, neither branch runs and the facing is kept.
        if (transform.position.x > character.transform.position.x)      // If flyer to the right of character
        {
            ChangeOrientation(Orientation.Left);
        }
        else if (transform.position.x < character.transform.position.x) // If flyer to the left of character
        {
            ChangeOrientation(Orientation.Right);
        }
    }

    internal Vector2 IdlePoint
    {
        get
        {
            Vector3 anchor = character.transform.position;
            float xPos = anchor.x;
            float yPos = anchor.y + offset.y;

            // Normally the pet sits to the right when ToLeft and to the left otherwise. It swaps
            // sides when Location.x reaches Level width or 0. Example: character x 5, offset.x
            // 0.75, ToLeft, not at the edge gives 5.75.
            if (character.ToLeft)
            {
                anchor.x = (character.Location.x >= Level.Instance.model.Width) ? xPos - offset.x : xPos + offset.x;
            }
            else
            {
                anchor.x = (character.Location.x <= 0) ? xPos + offset.x : xPos - offset.x;
            }

            return new Vector2(anchor.x, yPos);
        }
    }
}
