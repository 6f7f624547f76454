/*
 * Moves an actor along a chain of waypoint transforms with a two-state machine, MOVING and NONE.
 * Go stores the first target and enters MOVING. Each Update call then steps the actor toward the
 * target and, once it is within 0.05 units, asks owner.Next for the following waypoint. When Next
 * returns false the machine drops to NONE, and the leave callback reports OnPathFinished only if
 * the owner cleared the target. The owner must also be an ActorOld, because the moved actor is
 * taken from it by cast.
 */
using UnityEngine;
using Gamelogic.Extensions;

public class ActorComponentMover : ActorComponent
{
    public interface IOwner
    {
        ActorComponentMover Mover { get; set; }
        bool Next(ref Transform next);
        float Speed { get; }
        void OnPathFinished();
    }

    StateMachine<string> sm = new StateMachine<string>();

    const string MOVING = "MOVING";
    const string NONE = "NONE";

    Transform next;
    IOwner owner;

    public ActorComponentMover(IOwner owner)
        : base(owner as ActorOld)
    {
        this.owner = owner;
        SetupStateMachine();
    }

    internal void Go(Transform next)
    {
        this.next = next;
        sm.CurrentState = MOVING;
    }

    internal void Update()
    {
        sm.Update();
    }

    private void SetupStateMachine()
    {
        sm.AddState(MOVING,
            () => { },
            () =>
            {
                Vector3 pos = actor.transform.position;
                if (Vector2.Distance(pos, next.position) < 0.05f)
                {
                    // Next may replace or null the target through ref; a false result ends MOVING
                    // and runs the leave callback below.
                    sm.CurrentState = (owner.Next(ref next)) ? MOVING : NONE;
                }
                else
                {
                    // Speed is a distance per Update call, with no scaling by frame time.
                    actor.transform.position = Vector2.MoveTowards(pos, next.position, owner.Speed);
                }

            },
            () =>
            {
                if (next == null)
                {
                    owner.OnPathFinished();
                }
            });

        sm.AddState(NONE);
        sm.CurrentState = NONE;
    }
}
