/*
 * Hides the artefacts object when an animation event calls DeactivateArtifacts.
 */
using UnityEngine;

public class TrophyStatuesAnimationEvents : MonoBehaviour
{
    [SerializeField]
    private GameObject _artefacts;

    public void DeactivateArtifacts()
    {
        _artefacts.SetActive(false);
    }
}
