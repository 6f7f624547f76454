using UnityEngine;

/// <summary>
/// Shows the trophy tutorial popup, closing it through the animator's Hide trigger, with game-scene
/// popup sounds.
/// </summary>
public class TrophyTutorialPopup : MonoBehaviour
{
    private Animator _animator;

    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void ClosePopup()
    {
        // The animator reference is assigned in Start, so this relies on Start having run.
        _animator.SetTrigger(Strings.AnimatorParameters.Hide);
    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
    }

    private void PlayOpenSound()
    {
        GameAudio.Instance.PlayPopupOpen();
    }

    private void PlayCloseSound()
    {
        GameAudio.Instance.PlayPopupClose();
    }
}
