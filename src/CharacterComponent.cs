/*
 * Abstract base that holds the PatrollingCharacter a component belongs to, which only subclasses
 * can set.
 */
using UnityEngine;

public abstract class CharacterComponent
{
    public PatrollingCharacter Character { get; protected set; }
}
