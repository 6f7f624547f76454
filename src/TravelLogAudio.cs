/*
 * Plays the travel log screen's music and its big, small and close button sounds. Awake takes the
 * singleton slot if it is free and applies the saved sound and music states to the mixer, so they
 * are in place before Start begins the music. OnDestroy empties the slot.
 */
using UnityEngine;
using UnityEngine.Audio;

public class TravelLogAudio : Audio {

    #region Fields
    [Header("Mixer")]
    public AudioMixer mixer;

    private const float DEFAULT_MUSIC_VOLUME = -5f;

    public AudioSource bigButtonSound;
    public AudioSource smallButtonSound;
    public AudioSource closeButtonSound;
    public AudioSource music;
    #endregion


    #region Public
    public static TravelLogAudio Instance { get; set; }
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

    void Start()
    {
        PlayMusic();
    }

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

    /// <summary>
    /// This override lets shared code calling PlaySmallButton on an Audio reference play this
    /// screen's clip.
    /// </summary>
    public override void PlaySmallButton()
    {
        PlayOneShot(smallButtonSound);
    }

    public override void PlayCloseButton()
    {
        PlayOneShot(closeButtonSound);
    }

    private void PlayMusic()
    {
        music.PlayDelayed(0.1f);
    }
}
