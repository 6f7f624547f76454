/*
 * Once the base stun logic flags the ending, fires the child Animator's "remove" trigger a single
 * time.
 */
using UnityEngine;

public class RetiariusNetOnPlayer : StunObjectOnPlayer
{
    internal override void Update()
    {
        base.Update();

        if (isEnding)
        {
            isEnding = false;
            GetComponentInChildren<Animator>().SetTrigger("remove");
        }
    }
}
