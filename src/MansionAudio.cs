/*
 * Plays the mansion scene's music and its UI and effect sounds as one-shots on assigned sources,
 * reached through a static Instance. Awake applies the stored sound and music states to the mixer
 * with a -5 music level, and Start then begins the music.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MansionAudio : Audio {
	private const float DEFAULT_MUSIC_VOLUME = -5f;

	// Mixer
	[Header("Mixer")]
	public AudioMixer mixer;

	// Music
	[Space]
	[Header("Audio Sources")]
	public AudioSource music;
	public AudioSource bigButtonSound;
	public AudioSource smallButtonSound;
	public AudioSource closeButtonSound;
	public AudioSource popupOpenSound;
	public AudioSource popupCloseSound;
	public AudioSource chargeSound;
	public AudioSource explosionSound;

	public static MansionAudio Instance { get; set; }

	void Awake() {
		// The first instance keeps the slot; a later one leaves Instance unchanged.
		if (Instance == null) {
			Instance = this;
		}
		Audio.SetSoundState(CognitoWrapper.SoundState, mixer);
		Audio.SetMusicState(CognitoWrapper.MusicState, mixer, DEFAULT_MUSIC_VOLUME);
	}

	void Start() {
		PlayMusic();
	}

	void OnDestroy() {
		if (Instance != null) {
			Instance = null;
		}
	}

	public void PlayMusic() {
		// Restarts the music after 0.1 s on every call; unlike GameAudio, the source is not kept
		// across scene loads.
		music.PlayDelayed(0.1f);
	}

	public void PlayBigButton() {
		PlayOneShot(bigButtonSound);
	}

	public override void PlaySmallButton() {
		PlayOneShot(smallButtonSound);
	}

	public override void PlayCloseButton() {
		PlayOneShot(closeButtonSound);
	}

	public void PlayPopupOpen() {
		PlayOneShot(popupOpenSound);
	}

	public void PlayPopupClose() {
		PlayOneShot(popupCloseSound);
	}

	public void PlayCharge() {
		PlayOneShot(chargeSound);
	}

	public void PlayExplosion() {
		PlayOneShot(explosionSound);
	}
}
