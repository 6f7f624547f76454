/*
 * Relays animation events from level button stars to MapAudio, one method per star hit sound.
 */
using UnityEngine;

public class LevelStarsAnimationEvents : MonoBehaviour
{
    private void PlayStar1HitSound()
    {
        MapAudio.Instance.PlayLevelButtonStar1Hit();
    }

    private void PlayStar2HitSound()
    {
        MapAudio.Instance.PlayLevelButtonStar2Hit();
    }

    private void PlayStar3HitSound()
    {
        MapAudio.Instance.PlayLevelButtonStar3Hit();
    }
}
