/*
 * Drives a tutorial animation object through a small state machine. Start registers the Running,
 * Idle and Falling states and enters Running, which sets the animator's moving flag while active
 * and clears it on exit; Update ticks the machine every frame. Idle and Falling have empty
 * callbacks. The helpers read and offset one position axis chosen by index, and Move is a
 * coroutine that loops, yielding at each frame's end, until that axis roughly reaches its starting
 * value minus ammount.
 */
using System.Collections;
using System.Collections.Generic;
using Gamelogic.Extensions;
using UnityEngine;

public class TutorialDig : MonoBehaviour
{
    private enum States { Running, Idle, Falling }
    
    public Animator mainAnimator;
    public float speed;
    
    private StateMachine<States> sm = new StateMachine<States>();
    
    // Start is called before the first frame update
    void Start()
    {
        SetupSM(States.Running);
    }

    // Update is called once per frame
    void Update()
    {
        sm.Update();
    }

    private void SetupSM(States current)
    {
        sm.AddState(States.Running, onEnter: () => {
            mainAnimator.SetBool("moving", true);
        }, onUpdate: () => {}, onExit: () => {
            mainAnimator.SetBool("moving", false);
        });
        sm.AddState(States.Idle, onEnter: () => {}, onUpdate: () => {}, onExit: () => {});
        sm.AddState(States.Falling, onEnter: () => {}, onUpdate: () => {}, onExit: () => {});
        // Set only after all three states are added.
        sm.CurrentState = current;
    }

    /// <summary>
    /// Index 0, 1 and 2 select x, y and z; any other index falls back to x.
    /// </summary>
    private float GetAxis(int axis) {
        Vector3 pos = transform.position;
        switch(axis) {
            case 0:
            return pos.x;
            case 1:
            return pos.y;
            case 2:
            return pos.z;
            default:
            return pos.x;
        }
    }

    private Vector3 SetVectorAxis(int axis, float ammount) {
        var pos = transform.position;
        switch(axis) {
            case 0:
            pos.x -= ammount;
            return pos;
            case 1:
            pos.y -= ammount;
            return pos;
            case 2:
            pos.x -= ammount;
            return pos;
            default:
            pos.x -= ammount;
            return pos;
        }
    }

    private IEnumerator Move(float ammount, int axis)
    {
        var pos = transform.position;
        // The target is fixed once, e.g. an axis value of 4 and ammount 1.5 give 2.5;
        // Mathf.Approximately ends the loop since float steps may not land exactly.
        float trg = GetAxis(axis) - ammount;
        while(!Mathf.Approximately(GetAxis(axis), trg))
        {
            float moveIncrement = Mathf.MoveTowards(GetAxis(axis), trg, speed * Time.deltaTime);
            transform.position = SetVectorAxis(axis, moveIncrement);
            yield return new WaitForEndOfFrame();
        }

    }
}
