/*
 * Spawns the player's selected pet prefab and makes it trail this object, while a child transform
 * of the spawn buzzes back and forth inside a small local box. In the Idle state, each arrival
 * starts a new leg through SetupBuzz. SetupBuzz records the previous target, draws a new one and
 * derives a bound point from it. It then turns the buzzer toward the target and starts the Buzz
 * coroutine that moves it there.
 */
using Gamelogic.Extensions;
using System.Collections;
using UnityEngine;

public class PetFlyingFollower: MonoBehaviour {
    public PatrollingCharacter character;
    public Animator flyerAnim;

    GameObject follower;

    [Header("Buzzing")]
    Transform buzzer;
    GameObject[] flyingPets;
 
    public float buzzSpeed = 1;
    public float maxBuzzX = 2;
    public float maxBuzzY = 0.5f;

    Vector2 buzzPrevTarget;
    Vector2 buzzMaxTarget;
    Vector2 buzzBound;
    float border = 0.2f;

    StateMachine<States> sMachine = new StateMachine<States>();

	void Start() {
        follower = Instantiate(PetManager.Instance.selectedPet.prefab, transform.position, Quaternion.identity);

        // The buzzer is the object held by the prefab's GameObjectReference, and its local
        // position is what moves while buzzing.
        buzzer = follower.GetComponent<GameObjectReference>().obj.transform;
        flyerAnim = follower.GetComponentInChildren<Animator>();

        SetupStateMachine();
    }
	
	void Update () {
        sMachine.Update();
        // Lerping by Time.deltaTime closes that fraction of the remaining gap each frame, about
        // 1/60 at 60 fps, so the follower eases toward this object.
        follower.transform.position = Vector3.Lerp(follower.transform.position, transform.position, Time.deltaTime);
    }

    void SetupStateMachine() {
        sMachine.AddState(States.Idle,
            () => { SetupBuzz(); },  // Start
            () => { // Update
                if (character.IsWalking) {}
                if (ReachedBuzzTarget) SetupBuzz();
            },
            () => { } // Exit
        );

        sMachine.AddState(States.Flying,
            () => {}, // Start
            () => { // Update
                if (!character.IsWalking) {}
            },
            () => {} // Exit
        );

        sMachine.CurrentState = States.Idle;
    }

    Orientation GetBuzzOrientation() { return buzzMaxTarget.x < 0 ? Orientation.Left : Orientation.Right; }

    void FlipOrientation(Transform t) {
        Vector3 to = t.localScale;
        to.x *= -1;
        t.localScale = to;
    }

    void ChangeBuzzerDirection(Orientation dir) {
        // A positive x scale counts as facing left and a negative one as facing right, and the
        // scale is flipped only when it disagrees with dir.
        if (dir == Orientation.Left && buzzer.localScale.x < 0) FlipOrientation(buzzer);
        else if (dir == Orientation.Right && buzzer.localScale.x > 0) FlipOrientation(buzzer);
    }

    enum States { Idle, Flying };

    bool ReachedBuzzTarget {
        get {
            // Only x is tested, so arrival means crossing the bound point's x in the direction of
            // the target.
            if (buzzMaxTarget.x > 0) return buzzer.localPosition.x > buzzBound.x;
            else return buzzer.localPosition.x < buzzBound.x;
        }
    }

    IEnumerator Buzz() {
        while (!ReachedBuzzTarget) {
            // The step is divided by the leg's length: with buzzSpeed 1, a 0.02 s frame and a
            // 4-unit leg, the buzzer moves 0.005 units that frame.
            buzzer.localPosition = Vector2.MoveTowards(buzzer.localPosition, buzzMaxTarget, (Time.deltaTime * buzzSpeed) / Vector2.Distance(buzzPrevTarget, buzzMaxTarget));
            yield return new WaitForEndOfFrame();
        }
    }

    Vector2 SetMaxTarget() {
        // With the buzzer right of centre, both ranges collapse, so the target is exactly
        // (-maxBuzzX, -maxBuzzY), for example (-2, -0.5). Otherwise any point from -max to +max on
        // each axis can be drawn.
        float startX = buzzer.localPosition.x > 0 ? -maxBuzzX : maxBuzzX;
        float startY = buzzer.localPosition.x > 0 ? -maxBuzzY : maxBuzzY;
        float startXminus = startX > 0 ? -startX : startX;
        float startYminus = startY > 0 ? -startY : startY;
        return new Vector2(Random.Range(startXminus, startX), Random.Range(startYminus, startY));
    }

    Vector2 SetBoundPoint() {
        // Pulls the target border units toward zero on each axis, so (-2, -0.5) gives (-1.8, -0.3)
        // and arrival is declared slightly short of the target.
        float x = buzzMaxTarget.x > 0 ? buzzMaxTarget.x - border : buzzMaxTarget.x + border;
        float y = buzzMaxTarget.y > 0 ? buzzMaxTarget.y - border : buzzMaxTarget.y + border;
        return new Vector2(x, y);
    }

    void SetupBuzz() {
        buzzPrevTarget = buzzMaxTarget;
        buzzMaxTarget = SetMaxTarget();
        buzzBound = SetBoundPoint();
        ChangeBuzzerDirection(GetBuzzOrientation());
        StartCoroutine(Buzz());
    }
}
