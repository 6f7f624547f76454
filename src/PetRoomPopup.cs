/*
 * Controls the pet-room popup, hiding it through an animator trigger. The close sound comes from
 * whichever audio singleton matches the scene that was active at Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PetRoomPopup : MonoBehaviour
{
    private Animator _animator;
    private string _currentScene;

    void Start()
    {
        _animator = GetComponent<Animator>();

        _currentScene = SceneManager.GetActiveScene().name;
    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
    }

    #region Popup Open / Close

    private void PlayPopupOpen()
    {
        MansionAudio.Instance.PlayPopupOpen();
    }

    private void PlayPopupClose()
    {
        MansionAudio.Instance.PlayPopupClose();
    }

    public void Close()
    {
        _animator.SetTrigger(Strings.AnimatorParameters.Hide);
    }

    /// <summary>
    /// The "Menu" and "Game" names and map scenes each have their own player. Any other scene name
    /// plays no sound.
    /// </summary>
    public void PlayCloseSound()
    {
        if (_currentScene.Equals("Menu"))
        {
            MenuAudio.Instance.PlayCloseButton();
        }
        else if (Strings.IsMapScene(_currentScene))
        {
            MapAudio.Instance.PlayCloseButton();
        }
        else if (_currentScene.Equals("Game"))
        {
            GameAudio.Instance.PlayCloseButton();
        }
    }
    #endregion
}
