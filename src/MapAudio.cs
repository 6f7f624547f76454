/*
 * Plays the map scene's music and sound effects through AudioSources assigned in the inspector. On
 * Awake it registers the first instance as a static singleton and applies the saved sound and
 * music states from CognitoWrapper to the mixer, passing -5 as the default music volume. Start
 * then begins the music. Most effects go through the base class's PlayOneShot, while the fuse-burn
 * source is started and stopped directly so it can be halted partway. OnDestroy clears the
 * singleton when the scene goes away.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
///     Provides easy access to all audio playing happening in the MapScene.
/// </summary>
public class MapAudio : Audio
{
    private const float DEFAULT_MUSIC_VOLUME = -5f;

    [Header("Mixer")]
    public AudioMixer mixer;

    #region Fields

    [Space]
    [Header("Audio Sources")]
    public AudioSource music;
    public AudioSource bigButtonSound;
    public AudioSource smallButtonSound;
    public AudioSource mapButtonSound;
    public AudioSource closeButtonSound;
    public AudioSource popupOpenSound;
    public AudioSource popupCloseSound;
    public AudioSource sendGiftSound;
    public AudioSource settingsOpenSound;
    public AudioSource settingsCloseSound;
    public AudioSource levelButtonStar1Hit;
    public AudioSource levelButtonStar2Hit;
    public AudioSource levelButtonStar3Hit;
    public AudioSource chainRattleSound;
    public AudioSource stonesCollapseSound;
    public AudioSource stoneGateMoveSound;
    public AudioSource magicProjectile2Sound;
    public AudioSource woodenGateHitSound;
    public AudioSource lightFuseSound;
    public AudioSource fuseBurnSound;
    public AudioSource explosionSound;
    public AudioSource fairyDustSound;
    public AudioSource gateLockSound;
    public AudioSource witchAppearSound;
    public AudioSource witchDisappearSound;
    #endregion


    #region Public
    public static MapAudio Instance { get; set; }
    #endregion


    #region Unity Functions
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // This runs in Awake so the mixer is already set when Start begins the music.
        Audio.SetSoundState(CognitoWrapper.SoundState, mixer);
        Audio.SetMusicState(CognitoWrapper.MusicState, mixer, DEFAULT_MUSIC_VOLUME);
    }

    void Start()
    {
        PlayMusic();
    }

    private void OnDestroy()
    {
        // This clears the static reference even when it points at another instance, so destroying
        // a second MapAudio also empties Instance.
        if (Instance != null)
        {
            Instance = null;
        }
    }
    #endregion

    #region

    public void PlayMusic()
    {
        // Starts the music 0.1 seconds after the call; Start is the caller here.
        music.PlayDelayed(0.1f);
    }

    public void PlayBigButton()
    {
        PlayOneShot(bigButtonSound);
    }

    /// <summary>
    /// Overrides the base hook, so shared code that calls PlaySmallButton on an Audio reference
    /// gets this scene's clip.
    /// </summary>
    public override void PlaySmallButton()
    {
        PlayOneShot(smallButtonSound);
    }

    public void PlayMapButton()
    {
        PlayOneShot(mapButtonSound);
    }

    /// <summary>
    /// Like the small button, this override lets code that only knows the Audio base play the map's
    /// close sound.
    /// </summary>
    public override void PlayCloseButton()
    {
        PlayOneShot(closeButtonSound);
    }

    public void PlayPopupOpen()
    {
        PlayOneShot(popupOpenSound);
    }

    public void PlayPopupClose()
    {
        PlayOneShot(popupCloseSound);
    }

    public void PlaySendGift()
    {
        PlayOneShot(sendGiftSound);
    }

    public void PlaySettingsOpen()
    {
        PlayOneShot(settingsOpenSound);
    }

    public void PlaySettingsClose()
    {
        PlayOneShot(settingsCloseSound);
    }

    public void PlayLevelButtonStar1Hit()
    {
        PlayOneShot(levelButtonStar1Hit);
    }

    public void PlayLevelButtonStar2Hit()
    {
        PlayOneShot(levelButtonStar2Hit);
    }

    public void PlayLevelButtonStar3Hit()
    {
        PlayOneShot(levelButtonStar3Hit);
    }

    public void PlayChainRattle()
    {
        PlayOneShot(chainRattleSound);
    }

    public void PlayStonesCollapse()
    {
        PlayOneShot(stonesCollapseSound);
    }

    public void PlayStoneGateMove()
    {
        PlayOneShot(stoneGateMoveSound);
    }

    public void PlayMagicProjectile2()
    {
        PlayOneShot(magicProjectile2Sound);
    }

    public void PlayWoodenGateHit()
    {
        PlayOneShot(woodenGateHitSound);
    }

    public void PlayLightFuse()
    {
        PlayOneShot(lightFuseSound);
    }

    /// <summary>
    /// Plays the source itself rather than a one-shot, so StopFuseBurn can halt the same source
    /// while it is still sounding.
    /// </summary>
    public void PlayFuseBurn()
    {
        fuseBurnSound.Play();
    }

    public void StopFuseBurn()
    {
        fuseBurnSound.Stop();
    }

    public void PlayExplosion()
    {
        PlayOneShot(explosionSound);
    }

    public void PlayFairyDust()
    {
        PlayOneShot(fairyDustSound);
    }

    public void PlayWitchGateLock()
    {
        PlayOneShot(gateLockSound);
    }

    public void PlayWitchAppear()
    {
        PlayOneShot(witchAppearSound);
    }

    public void PlayWitchDisappear()
    {
        PlayOneShot(witchDisappearSound);
    }
    #endregion
}
