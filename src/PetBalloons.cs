/*
 * Shows and hides a pet's balloons by following the parent WalkingPet's IsMovingVertically flag
 * through a three-state machine driven from Update. Deflated switches to Inflated when the pet
 * starts falling or climbing. Inflated switches to Deflating when that stops, and Deflating
 * returns to Deflated once the deflated flag is true. While inflated or deflating, every thread
 * line is redrawn each frame from the shared anchor to the line renderer's own position.
 */
using Gamelogic.Extensions;
using UnityEngine;

public class PetBalloons : MonoBehaviour {
    WalkingPet pet;

    public GameObject[] balloonObjects;

    Animator anim;

    /// <summary>
    /// The three delegates given to AddState are each state's enter, per-frame and exit actions,
    /// run by sMachine.Update and by assigning CurrentState.
    /// </summary>
    StateMachine<States> sMachine = new StateMachine<States>();

    enum States { Deflated, Deflating, Inflated };
    /// <summary>
    /// Only the entry actions of Deflated and Inflated set it in this class. Deflating waits for it
    /// to become true, and being internal it can also be raised by other classes in the assembly.
    /// </summary>
    internal bool deflated = true;

    public Transform threadsAnchor;
    public LineRenderer[] balloonThreads;
    public Material threadsMaterial;
    public int threadsLayerOrder = -3;
    float width = 0.02f;
    float threadsZOffset = 5f;

    
    void Awake() {
        pet = GetComponentInParent<WalkingPet>();
        anim = GetComponent<Animator>();
    }

    void Start() {
        SetupStateMachine();
    }

	void Update () {
        sMachine.Update();
    }

    void SetupStateMachine() {
        sMachine.AddState(States.Deflated,
            () => { deflated = true; ToggleBalloonObjects(false); },
            () => {
                if (pet.IsMovingVertically) sMachine.CurrentState = States.Inflated;
            },
            () => { }
        );

        sMachine.AddState(States.Inflated,
            () => { deflated = false; ToggleBalloonObjects(true); },
            () => {
                if (!pet.IsMovingVertically) sMachine.CurrentState = States.Deflating;
                else UpdateBalloonThreads();
            },
            () => { }
        );

        sMachine.AddState(States.Deflating,
            () => {},
            () => {
                if (deflated) sMachine.CurrentState = States.Deflated;
                else UpdateBalloonThreads();
            },
            () => { }
        );

        // Entering Deflated here runs ToggleBalloonObjects, which uses pet and anim, so Awake must
        // have filled them first.
        sMachine.CurrentState = States.Deflated;
        SetupThreads();
    }

    void ToggleBalloonObjects(bool enable) {
        anim.SetBool("enabled", enable);
        pet.mainAnimator.SetBool("climbing", enable);
        // The balloon animator's enabled flag, the pet's climbing flag and each balloon object's
        // active state all follow the same value.
        for (int i = 0; i < balloonObjects.Length; i++) balloonObjects[i].SetActive(enable);
    }

    void SetupThreads() {
        foreach (LineRenderer l in balloonThreads) {
            l.positionCount = 2;
            l.material = threadsMaterial;
            l.startWidth = width;
            l.endWidth = width;
            // Both ends get threadsZOffset added to z, so an anchor at (1, 2, 0) gives a first
            // point at (1, 2, 5).
            l.SetPosition(0, ThreadsAnchorPosition);
            l.SetPosition(1, ThreadsInsertionPosition(l.transform.position));
            l.GetComponent<RendererSortingLayer>().layerOrder = threadsLayerOrder;
        }
    }

    void UpdateBalloonThreads() {
        foreach (LineRenderer l in balloonThreads) {
            Vector3 anchorPosition = threadsAnchor.position;
            anchorPosition.z += threadsZOffset;
            l.SetPosition(0, ThreadsAnchorPosition);
            l.SetPosition(1, ThreadsInsertionPosition(l.transform.position));
            l.GetComponent<RendererSortingLayer>().layerOrder = threadsLayerOrder;
        }
    }

    Vector3 ThreadsAnchorPosition {
        get {
            Vector3 p = threadsAnchor.position;
            p.z += threadsZOffset;
            return p;
        }
    }

    Vector3 ThreadsInsertionPosition(Vector3 p) {
        p.z += threadsZOffset;
        return p;
    }

}
