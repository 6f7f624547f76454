using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
#if UNITY_IOS || UNITY_ANDROID
using UnityEngine.Networking;
#endif
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour
{
    private Animator _animator;
    private string _currentSceneName;

    private void Start()
    {
        _currentSceneName = SceneManager.GetActiveScene().name;
        _animator = GetComponent<Animator>();
    }

    public void ClosePopup()
    {
        _animator.SetTrigger(Strings.AnimatorParameters.Hide);
        Time.timeScale = Time.timeScale == 0 ? 1 : Time.timeScale;
    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
    }

    private void PlayOpenSound()
    {
        if (_currentSceneName.Equals("Menu"))
        {
            MenuAudio.Instance.PlayPopupOpen();
        }
        else if (_currentSceneName.Equals("Map"))
        {
            MapAudio.Instance.PlayPopupOpen();
        }
        else if (_currentSceneName.Equals("Mansion"))
        {
            MansionAudio.Instance.PlayPopupOpen();
        }
        else if (_currentSceneName.Equals("Game"))
        {
            GameAudio.Instance.PlayPopupOpen();
        }
    }
    private void PlayCloseSound()
    {
        if (_currentSceneName.Equals("Menu"))
        {
            MenuAudio.Instance.PlayPopupClose();
        }
        else if (_currentSceneName.Equals("Map"))
        {
            MapAudio.Instance.PlayPopupClose();
        }
        else if (_currentSceneName.Equals("Mansion"))
        {
            MansionAudio.Instance.PlayPopupClose();
        }
        else if (_currentSceneName.Equals("Game"))
        {
            GameAudio.Instance.PlayPopupClose();
        }
    }

    public void PlayCloseButtonSound()
    {
        if (_currentSceneName.Equals("Menu"))
        {
            MenuAudio.Instance.PlayCloseButton();
        }
        else if (_currentSceneName.Equals("Map"))
        {
            MapAudio.Instance.PlayCloseButton();
        }
        else if (_currentSceneName.Equals("Mansion"))
        {
            MansionAudio.Instance.PlayCloseButton();
        }
        else if (_currentSceneName.Equals("Game"))
        {
            GameAudio.Instance.PlayCloseButton();
        }
    }

    public void PlaySmallButtonSound()
    {
        if (_currentSceneName.Equals("Menu"))
        {
            MenuAudio.Instance.PlaySmallButton();
        }
        else if (_currentSceneName.Equals("Map"))
        {
            MapAudio.Instance.PlaySmallButton();
        }
        else if (_currentSceneName.Equals("Mansion"))
        {
            MansionAudio.Instance.PlaySmallButton();
        }
        else if (_currentSceneName.Equals("Game"))
        {
            GameAudio.Instance.PlaySmallButton();
        }
    }

    public void OpenComposerWebsite()
    {
        Application.OpenURL("https://www.composer.example/");
    }

    public void OpenCompanyWebsite()
    {
        Application.OpenURL("https://www.studio.example/");
    }

    public void OpenGameWebsite()
    {
        Application.OpenURL("https://www.game.example/");
    }
}
