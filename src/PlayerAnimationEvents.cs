/*
 * Receives animation events on the player model.
 */
using UnityEngine;

public class PlayerAnimationEvents : MonoBehaviour
{
    /// <summary>
    /// Private, and reached by name from an animation event.
    /// </summary>
    private void PlayHammerHitSound()
    {
        GameAudio.Instance.PlayHammerHitSound();
    }
    
}
