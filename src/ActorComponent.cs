/*
 * Base for helper components; stores the actor they act on for subclasses.
 */
using UnityEngine;
using Gamelogic.Extensions;

public class ActorComponent
{
    protected ActorOld actor;

    public ActorComponent(ActorOld actor)
    {
        this.actor = actor;
    }
}
