/*
 * Runs the settings panel shared by the menu, map, mansion and game scenes. Start reads the
 * current scene name once, and that name then selects the audio mixer, the music volume, the click
 * sound and which navigation buttons show. Toggle changes play a click and then open or close the
 * panel animation, or switch sound and music on the chosen mixer. Navigation methods load the map,
 * menu or game scene, some after a half-second delay or a fade. It also follows Facebook login and
 * disconnect events to enable the disconnect button, and unsubscribes from them in OnDestroy.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class SettingsUIManager : MonoBehaviour
{
    public static SettingsUIManager Instance { get; set; }

    public Toggle settingsToggle;
    public Toggle musicToggle;
    public Toggle soundToggle;
    public Button disconnectFromFacebookButton;

    public GameObject returnToMapButton;
    public GameObject returnToMenuButton;
    public GameObject settingsSuboptions;

    private Animator _animator;
    private AudioMixer mixer;
    private string _currentScene;

    /// <summary>
    /// Raised by GoToMap just before leaving a regular scene for the map.
    /// </summary>
    internal UnityEvent GoToMapPressed = new UnityEvent();

    /// <summary>
    /// Supplies the Fade coroutine and the FadeComplete event used by RestartLevel.
    /// </summary>
    private AnimationsAndEffects _animationAndEffects = new AnimationsAndEffects();

    /// <summary>
    /// Volume passed when music is switched on: -5 in the menu and map scenes, -8 in the game scene
    /// and 0 elsewhere. It reads _currentScene, so it is valid only after Start has set that field.
    /// </summary>
    private float MusicVolume
    {
        get
        {
            if (_currentScene.Equals(Strings.Scenes.MENU))
            {
                return 0 - 5;
            }
            else if (Strings.IsMapScene(_currentScene))
            {
                return 0 - 5;
            }
            else if (_currentScene.Equals(Strings.Scenes.GAME))
            {
                return 0 - 8;
            }
            else
                return 0;
        }
    }

    private void Awake()
    {
        if (Instance == null)     // Singleton Pattern
        {
            Instance = this;
        }
    }

    private void Start()
    {
        // This is read first because the mixer, the buttons and every sound choice below branch on
        // it.
        _currentScene = SceneLoader.CurrentScene;
        // Until a level has been passed, return-to-map is disabled, except on special map scenes.
        if (CognitoWrapper.GetLastLevelPassed() == 0 && !Strings.IsSpecialMapScene(_currentScene))
        {
            returnToMapButton.GetComponent<Button>().interactable = false;
        }

        // The toggles are restored from the saved states before their listeners are added below,
        // so this restore fires neither ToggleMusic nor ToggleSound.
        mixer = GetCurrentMixer();
        SetInitialAudioButtonsState();

        _animator = GetComponent<Animator>();

        settingsToggle.onValueChanged.AddListener(ToggleSettings);
        musicToggle.onValueChanged.AddListener(ToggleMusic);
        soundToggle.onValueChanged.AddListener(ToggleSound);

        // Both events feed the same method, so the button follows login and logout; OnDestroy
        // removes the same two listeners.
        AmazonManager.FacebookManager.LoggedIn.AddListener(SetFacebookDisconnectButtonState);
        AmazonManager.FacebookManager.Disconnected.AddListener(SetFacebookDisconnectButtonState);

        SetFacebookDisconnectButtonState();

        // Disconnect shows only in "Menu", return-to-map only in "Game" or a special map, and
        // return-to-menu only in "Map".
        disconnectFromFacebookButton.gameObject.SetActive(_currentScene == "Menu");
        returnToMapButton.SetActive(_currentScene == "Game" || Strings.IsSpecialMapScene(_currentScene));
        returnToMenuButton.SetActive(_currentScene == "Map");
    }

    private void OnDestroy()
    {
        AmazonManager.FacebookManager.LoggedIn.RemoveListener(SetFacebookDisconnectButtonState);
        AmazonManager.FacebookManager.Disconnected.RemoveListener(SetFacebookDisconnectButtonState);
        if (Instance != null)
        {
            Instance = null;
        }
    }

    // *** BUTTON EVENTS ***
    public void ToggleSettings(bool value)
    {
        PlaySmallButtonSound();

        if (value == true)
        {
            _animator.SetTrigger(Strings.AnimatorParameters.Open);
        }
        else
        {
            _animator.SetTrigger(Strings.AnimatorParameters.Close);
        }
    }

    public void ToggleSound(bool value)
    {
        PlaySmallButtonSound();

        if (value == true)
        {
            Audio.SetSoundState(Audio.AudioState.On, mixer);
        }
        else
        {
            Audio.SetSoundState(Audio.AudioState.Off, mixer);
        }
    }

    public void ToggleMusic(bool value)
    {
        PlaySmallButtonSound();

        if (value == true)
        {
            Audio.SetMusicState(Audio.AudioState.On, mixer, MusicVolume);
        }
        else
        {
            // Turning music off passes 0 instead of the scene's MusicVolume.
            Audio.SetMusicState(Audio.AudioState.Off, mixer, 0);
        }
    }

    public void RestartLevel()
    {
		// The listener is removed in OnFadeComplete, so it fires for this one fade.
		_animationAndEffects.FadeComplete.AddListener(OnFadeComplete);

		var fade = GameReferences.Instance.fadeEffect.GetComponent<Image>();
		StartCoroutine(_animationAndEffects.Fade(fade, AnimationsAndEffects.FadeDirection.Out));
    }

	private void OnFadeComplete()
	{
		_animationAndEffects.FadeComplete.RemoveListener(OnFadeComplete);

		// Reloading the game scene is what restarts the level.
		SceneManager.LoadScene(Strings.Scenes.GAME);
	}

    public void OpenCredits()
    {
        PlaySmallButtonSound();

        if (_currentScene.Equals(Strings.Scenes.MENU))
        {
            MenuReferences.Instance.credits.SetActive(true);
        }
        else if (_currentScene.Equals(Strings.Scenes.MAP))
        {
            MapReferences.Instance.credits.SetActive(true);
        }
        else if (_currentScene.Equals(Strings.Scenes.MANSION))
        {
            MansionReferences.Instance.credits.SetActive(true);
        }
        else if (_currentScene.Equals(Strings.Scenes.GAME))
        {
            // In the game scene, time is paused while the credits are shown.
            Time.timeScale = 0;
            GameReferences.Instance.credits.SetActive(true);
        }
    }

    public void GoToMap()
    {
        PlaySmallButtonSound();

        // From a regular scene it reports the quit level, raises GoToMapPressed and loads Map
        // after 0.5 s of real time; on special maps the parameterless LoadMapSceneDelayed runs
        // after 0.5 s.
        if (!Strings.IsSpecialMapScene(_currentScene))
        {
            AnalyticsManager.SendLevelQuit(ApplicationManager.Instance.selectedLevelIndex);
            GoToMapPressed.Invoke();
            StartCoroutine(LoadMapSceneDelayed(delay: 0.5f));
        }
        else
        {
            Invoke("LoadMapSceneDelayed", 0.5f);
        }

        if (HintSystem.shouldShowHints)
        {
            HintSystem.shouldShowHints = false;
        }

        PressForTimeStop._shouldSubtractOne = true;
    }

    public void GoToMapOnHalloweenExitPortal()
    {
        PlaySmallButtonSound();

        // The exit works only after the first level of that seasonal map is passed; otherwise only
        // the click sound plays.
        if ((_currentScene == Strings.Scenes.HALLOWEEN_MAP && CognitoWrapper.HasLevelBeenPassed(-30)) || (_currentScene == Strings.Scenes.XMAS_MAP && CognitoWrapper.HasLevelBeenPassed(-40)))
        {
            Invoke("LoadMapSceneDelayed", 0.5f);
        }
    }

    public void GoToMenu()
    {
        PlaySmallButtonSound();
        SceneLoader.Load(scene: "Menu");
    }

    public void DisconnectFromFacebook()
    {
        PlaySmallButtonSound();

        MenuReferences.Instance.logOut.SetActive(true);
    }

    /// <summary>
    /// Parameterless form reached through Invoke by name; the coroutine overload below serves
    /// regular scenes and always loads Map.
    /// </summary>
    private void LoadMapSceneDelayed()
    {
        // Out of a special map, back to the regular zone last played.
        if (Strings.IsSpecialMapScene(_currentScene))
        {
            Map.TravelTo(Map.GetLastZone());
        }
        else
        {
            SceneLoader.Load("Map");
        }
    }

    private IEnumerator LoadMapSceneDelayed(float delay)
    {
        // Real-time waiting is not affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(delay);

        SceneLoader.Load("Map");
    }

    /// <summary>
    /// A saved state that is neither On nor Off leaves that toggle at its Inspector value.
    /// </summary>
    private void SetInitialAudioButtonsState()
    {
        switch (CognitoWrapper.MusicState)
        {
            case Audio.AudioState.On:
                musicToggle.isOn = true;
                break;
            case Audio.AudioState.Off:
                musicToggle.isOn = false;
                break;
        }

        switch (CognitoWrapper.SoundState)
        {
            case Audio.AudioState.On:
                soundToggle.isOn = true;
                break;
            case Audio.AudioState.Off:
                soundToggle.isOn = false;
                break;
        }
    }

    /// <summary>
    /// Every scene IsMapScene accepts shares MapAudio's mixer; scenes matched by no branch fall
    /// back to the menu mixer.
    /// </summary>
    private AudioMixer GetCurrentMixer()
    {
        if (_currentScene.Equals(Strings.Scenes.MENU))
        {
            return MenuAudio.Instance.mixer;
        }
        else if (Strings.IsMapScene(_currentScene))
        {
            return MapAudio.Instance.mixer;
        }
        else if (_currentScene.Equals(Strings.Scenes.MANSION))
        {
            return MansionAudio.Instance.mixer;
        }
        else if(_currentScene.Equals(Strings.Scenes.GAME))
        {
            return GameAudio.Instance.mixer;
        }
        else
        {
            return MenuAudio.Instance.mixer;
        }
    }

    /// <summary>
    /// Only the menu and map scenes update the button; in other scenes its interactable state is
    /// left as it is.
    /// </summary>
    private void SetFacebookDisconnectButtonState()
    {
        if (_currentScene.Equals(Strings.Scenes.MENU) || Strings.IsMapScene(_currentScene))
        {
            if (!AmazonManager.FacebookManager.IsLoggedIn)
            {
                disconnectFromFacebookButton.interactable = false;
            }
            else
            {
                disconnectFromFacebookButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// The mansion and any scene matched by none of these checks play no click.
    /// </summary>
    private void PlaySmallButtonSound()
    {
        if (_currentScene.Equals(Strings.Scenes.MENU))
        {
            MenuAudio.Instance.PlaySmallButton();
        }     
        if (Strings.IsMapScene(_currentScene))
        {
            MapAudio.Instance.PlaySmallButton();
        }
        else if (_currentScene.Equals(Strings.Scenes.GAME))
        {
            GameAudio.Instance.PlaySmallButton();
        }
    }

    private void PlayOpeningSound()
    {
        if (_currentScene.Equals(Strings.Scenes.MENU))
        {
            MenuAudio.Instance.PlaySettingsOpen();
        }
        else if (Strings.IsMapScene(_currentScene))
        {
            MapAudio.Instance.PlaySettingsOpen();
        }
        else if (_currentScene.Equals(Strings.Scenes.GAME))
        {
            GameAudio.Instance.PlaySettingsOpen();
        }
    }

    private void PlayClosingSound()
    {
        if (_currentScene.Equals(Strings.Scenes.MENU))
        {
            MenuAudio.Instance.PlaySettingsClose();
        }
        else if (Strings.IsMapScene(_currentScene))
        {
            MapAudio.Instance.PlaySettingsClose();
        }
        else if (_currentScene.Equals(Strings.Scenes.GAME))
        {
            GameAudio.Instance.PlaySettingsClose();
        }
    }
}
