using System.Collections;
using UnityEngine;

/// <summary>
/// Unstable ground: it can be dug like regular ground, and once the game is on it crumbles by itself
/// a moment after a character steps onto it.
/// </summary>
public class CrackedGround : Ground
{
    private const float CRUMBLE_DELAY = 0.5f;

    private bool isCrumbling;

    public override GroundType Type
    {
        get { return GroundType.Cracked; }
    }

    public override void Approached(ApproachDirection direction, Character c)
    {
        if (direction == ApproachDirection.Above && !isCrumbling && GameManager.instance.DidGameStart)
        {
            isCrumbling = true;
            StartCoroutine(Crumble());
        }
    }

    private IEnumerator Crumble()
    {
        yield return new WaitForSeconds(CRUMBLE_DELAY);

        // A crumble is not the player's dig, so it scores nothing.
        if (!HasBeenDugOut)
        {
            Level.DigOut(this, DigInitiator.LevelElement);
        }
    }
}
