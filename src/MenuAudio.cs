/*
 * Plays the main menu's music and interface sounds. Awake registers the first instance as the
 * static singleton and applies the saved sound and music states to the mixer before Start begins
 * the music 0.1 seconds later. OnDestroy clears the singleton, and each button and popup method
 * hands its source to the base class's PlayOneShot.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MenuAudio : Audio
{
    private const float DEFAULT_MUSIC_VOLUME = -5f;

    [Header("Mixer")]
    public AudioMixer mixer;

    #region Fields

    public AudioSource bigButtonSound;
    public AudioSource smallButtonSound;
    public AudioSource closeButtonSound;
    public AudioSource settingsOpenSound;
    public AudioSource settingsCloseSound;
    public AudioSource popupOpenSound;
    public AudioSource popupCloseSound;
    public AudioSource music;
    #endregion

    #region Public
    public static MenuAudio Instance { get; set; }
    #endregion

    #region Unity Functions
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        Audio.SetSoundState(CognitoWrapper.SoundState, mixer);
        Audio.SetMusicState(CognitoWrapper.MusicState, mixer, DEFAULT_MUSIC_VOLUME);
    }

    private void Start()
    {
        PlayMusic();
    }

    /// <summary>
    /// This clears Instance whatever it points at, including another menu instance.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance != null)
        {
            Instance = null;
        }
    }
    #endregion

    public void PlayBigButton()
    {
        PlayOneShot(bigButtonSound);
    }

    public override void PlaySmallButton()
    {
        PlayOneShot(smallButtonSound);
    }

    public override void PlayCloseButton()
    {
        PlayOneShot(closeButtonSound);
    }

    public void PlaySettingsOpen()
    {
        PlayOneShot(settingsOpenSound);
    }

    public void PlaySettingsClose()
    {
        PlayOneShot(settingsCloseSound);
    }

    public void PlayPopupOpen()
    {
        PlayOneShot(popupOpenSound);
    }

    public void PlayPopupClose()
    {
        PlayOneShot(popupCloseSound);
    }

    /// <summary>
    /// Private, so the menu music starts only from Start.
    /// </summary>
    private void PlayMusic()
    {
        music.PlayDelayed(0.1f);
    }
}
