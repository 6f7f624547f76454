/*
 * Reward popup that announces its showing and hiding through two static one-shot events and plays
 * sounds suited to the scene. Enabling the object fires Opened and disabling it fires Closed, and
 * each then drops all of its listeners, so callers must subscribe again before every appearance.
 * Close only triggers the hide animation, and the scene name cached in Start selects the Menu, map
 * or Game audio.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class RewardPopup : MonoBehaviour
{

    Animator _animator;
    string _currentScene;

    /// <summary>
    /// These events are static, so every instance shares them; a listener added while no popup is
    /// showing waits for the next OnEnable.
    /// </summary>
    public static UnityEvent Opened = new UnityEvent();
    public static UnityEvent Closed = new UnityEvent();
    
    void Start()
    {
        _animator = GetComponent<Animator>();
        _currentScene = SceneManager.GetActiveScene().name;
    }
    private void OnEnable()
    {
        
        Opened.Invoke();
        // Clearing right after invoking means each subscription runs at most once.
        Opened.RemoveAllListeners();
        
    }
    private void OnDisable()
    {
        
        Closed.Invoke();
        // As with Opened, each Closed subscriber is notified for a single hide only.
        Closed.RemoveAllListeners();
        
    }

    /// <summary>
    /// A static flag that holds no logic and is neither read nor written inside this class.
    /// </summary>
    public static bool ShouldReward
    {
        get;
        set;
    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
    }

    private void PlayPopupOpenSound()
    {
        if (_currentScene.Equals("Menu"))
        {
            MenuAudio.Instance.PlayPopupOpen();
        }
        else if (Strings.IsMapScene(_currentScene))
        {
            MapAudio.Instance.PlayPopupOpen();
        }
        else if (_currentScene.Equals("Game"))
        {
            GameAudio.Instance.PlayPopupOpen();
        }
    }

    private void PlayPopupCloseSound()
    {
        if (_currentScene.Equals("Menu"))
        {
            MenuAudio.Instance.PlayPopupClose();
        }
        else if (Strings.IsMapScene(_currentScene))
        {
            MapAudio.Instance.PlayPopupClose();
        }
        else if (_currentScene.Equals("Game"))
        {
            GameAudio.Instance.PlayPopupClose();
        }
    }

    public void Close()
    {
        _animator.SetTrigger(Strings.AnimatorParameters.Hide);
    }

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
}
