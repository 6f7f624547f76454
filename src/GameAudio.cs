/*
 * Plays gameplay and UI sounds from the scene's AudioSources, reached through a static Instance
 * that other code calls by event name. Awake keeps one music GameObject alive across scene loads
 * in a static field, reuses it when a later instance appears, and pushes the stored sound and
 * music states into the mixer. Start then subscribes to the next scene load and starts music only
 * if the music source has no clip yet. Most Play methods fire one-shots that can overlap, while a
 * few effects pair Play with Stop, and the hiss pair drives volume from a vertical distance
 * through coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class GameAudio : Audio {
	/// <summary>
	/// Music level in mixer units, passed to SetMusicState when music is On; Off uses the base
	/// class's -80 instead.
	/// </summary>
	private const float DEFAULT_MUSIC_VOLUME = -8f;

	[Header("Mixer")]
	public AudioMixer mixer;

	[Header("Music")]
	public AudioSource music;

	[Header("UI")]
	public AudioSource bigButtonAudioSource;
	public AudioSource smallButtonAudioSource;
	public AudioSource closeButtonAudioSource;
	public AudioSource sendGiftAudioSource;
	public AudioSource incomingStarAudioSource;

	[Header("Dig")]
	public AudioSource digAudioSource;
	/// <summary>
	/// Must hold at least one clip, because PlayOneShotRandom picks an index in [0, Length) and
	/// would index out of range on an empty array.
	/// </summary>
	public AudioClip[] digClips;

	[Header("Falling Stone")]
	public AudioSource stoneFallAudioSource;
	public AudioClip[] stoneFallClips;
	[Space]
	public AudioSource brickSlideAudioSource;

	[Header("Rolling Stone")]
	public AudioSource rollingStoneAudioSource;
	public AudioSource concreteRollAudioSource;

	[Header("Items")]
	public AudioSource coinAudioSource;
	public AudioSource chestAudioSource;
	public AudioSource collectibleAudioSource;
	public AudioSource pickUpAudioSource;
	public AudioSource hammerHitAudioSource;
	public AudioSource ropePickupAudioSource;

	[Header("Ground Hit")]
	public AudioSource groundHitAudioSource;

	[Header("Trap Disable")]
	public AudioSource trapDisableAudioSource;

	[Header("Fuse")]
	public AudioSource lightFuseAudioSource;
	public AudioSource fuseBurningAudioSource;

	[Header("Music FX")]
	public AudioSource levelCompleteAudioSource;

	[Header("Star Hits")]
	public AudioSource starHit1;
	public AudioSource starHit2;
	public AudioSource starHit3;

	[Header("Popup Open And Close")]
	public AudioSource popupOpenAudioSource;
	public AudioSource popupCloseAudioSource;

	[Header("Settings Open And Close")]
	public AudioSource settingsOpenAudioSource;
	public AudioSource settingsCloseAudioSource;

	[Header("Teleport")]
	public AudioSource teleportEnterAudioSource;
	public AudioSource teleportExitAudioSource;

	[Header("Rumble")]
	public AudioSource rumbleAudioSource;

	[Header("Explosives")]
	public AudioSource fireworksDisableAudioSource;

	public AudioSource rocket1LaunchAudioSource;
	public AudioSource rocket1ExplodeAudioSource;

	public AudioSource rocket2LaunchAudioSource;
	public AudioSource rocket2ExplodeAudioSource;

	public AudioSource rocket3LaunchAudioSource;
	public AudioSource rocket3FallAudioSource;
	public AudioSource rocket3ExplodeAudioSource;

	[Space]
	public AudioSource detonatorPressAudioSource;
	public AudioSource dynamiteExplosionAudioSource;

	[Header("Arrows")]
	public AudioSource bowReleaseArrowAudioSource;

	[Header("Projectiles")]
	public AudioSource solidProjectileBodyHitAudioSource;
	public AudioSource solidProjectileMetalHitAudioSource;

	public AudioSource magicProjectile1AudioSource;
	public AudioSource magicProjectileHit1AudioSource;

	public AudioSource axeThrowAudioSource;
	public AudioSource netThrowAudioSource;
	public AudioSource gunShotAudioSource;

	[Header("Bridge")]
	public AudioSource woodShatterAudioSource;

	[Header("Time Stop")]
	public AudioSource timeFreezeAudioSource;
	public AudioSource timeUnfreezeAudioSource;

	[Header("Score Count")]
	public AudioSource scoreCountAudioSource;
	public AudioSource scoreCountEndAudioSource;

	[Header("Chime")]
	public AudioSource chimeAudioSource;

	[Header("Player Character")]
	public AudioSource playerStepLeft;
	public AudioSource playerStepRight;
	public AudioSource playerDeathBoing;

	[Header("Enemies")]
	public AudioSource enemyDeathAudioSource;

	/// <summary>
	/// Static so the music object outlives this component; null means no persistent music exists,
	/// so the next Awake adopts its own.
	/// </summary>
	private static GameObject gameMusic;

	public static GameAudio Instance { get; set; }

	void Awake() {
		// Always overwritten, so the most recently awakened GameAudio is the one callers reach.
		Instance = this;
		if (gameMusic == null) {
			// First instance marks its music object DontDestroyOnLoad so playback continues
			// through later scene loads.
			gameMusic = music.gameObject;
			DontDestroyOnLoad(gameMusic);
		} else {
			// Later instances discard their own music object and point music at the surviving
			// source, so the track is not restarted.
			Destroy(music.gameObject);
			music = gameMusic.GetComponent<AudioSource>();
		}
		// Mixer states are applied only outside the level creator; there the mixer keeps whatever
		// levels it already has.
		if (!(LevelCreator.isCreating)) {
			Audio.SetSoundState(CognitoWrapper.SoundState, this.mixer);
			Audio.SetMusicState(CognitoWrapper.MusicState, mixer, DEFAULT_MUSIC_VOLUME);
		}
	}

	// Use this for initialization
	void Start() {
		// Subscribed in Start, so the handler runs on the next scene load after this one.
		SceneManager.sceneLoaded += NewSceneLoaded;

		PlayMusic();
	}

	void OnDestroy() {
		if (Instance != null) {
			Instance = null;
		}
	}

	private void NewSceneLoaded(Scene arg0, LoadSceneMode arg1) {
		// Entering a map scene ends game music: the persistent object is destroyed and the static
		// cleared, so the next GameAudio adopts a fresh music source.
		if (Strings.IsMapScene(arg0.name)) {
			Destroy(gameMusic);
			gameMusic = null;
		}
		// Unsubscribes after the first load either way, so each instance reacts to one scene load
		// only.
		SceneManager.sceneLoaded -= NewSceneLoaded;
	}

	public void PlayBigButton() {
		PlayOneShot(bigButtonAudioSource);
	}

	public override void PlaySmallButton() {
		PlayOneShot(smallButtonAudioSource);
	}

	public override void PlayCloseButton() {
		PlayOneShot(closeButtonAudioSource);
	}

	public void PlayLevelCompleteMusic() {
		PlayOneShot(levelCompleteAudioSource);
	}

	public void PlayStarHit1() {
		PlayOneShot(starHit1);
	}

	public void PlayStarHit2() {
		PlayOneShot(starHit2);
	}

	public void PlayStarHit3() {
		PlayOneShot(starHit3);
	}

	public void PlayScoreCount() {
		// Uses Play rather than PlayOneShot so StopScoreCount can cut it off; calling it again
		// restarts the clip from the beginning.
		scoreCountAudioSource.Play();
	}

	public void StopScoreCount() {
		scoreCountAudioSource.Stop();
	}

	public void PlayScoreCountEnd() {
		PlayOneShot(scoreCountEndAudioSource);
	}

	public void PlayChime() {
		PlayOneShot(chimeAudioSource);
	}

	public void PlaySendGift() {
		PlayOneShot(sendGiftAudioSource);
	}

	public void PlayPopupOpen() {
		PlayOneShot(popupOpenAudioSource);
	}

	public void PlayPopupClose() {
		PlayOneShot(popupCloseAudioSource);
	}

	public void PlaySettingsOpen() {
		PlayOneShot(settingsOpenAudioSource);
	}

	public void PlaySettingsClose() {
		PlayOneShot(settingsCloseAudioSource);
	}

	private void PlayMusic() {
		// A reused persistent source already has a clip, so this is skipped and the running track
		// continues; only a fresh source gets the level's music, started 0.1 s later, which needs
		// Level.Instance to exist.
		if (music.clip == null) {
			music.clip = Level.Instance.graphicsSet.gameMusic;
			music.PlayDelayed(0.1f);
		}
	}

	/* Dig */
	public void PlayDigSound() {
		// Picks a random clip from digClips and plays it over any dig sound still playing.
		PlayOneShotRandom(digAudioSource, digClips);
	}

	/* Falling Stone */
	public void PlayStoneFallSound() {
		PlayOneShotRandom(stoneFallAudioSource, stoneFallClips);
	}

	public void PlayBrickSlide() {
		PlayOneShot(brickSlideAudioSource);
	}

	public void PlayConcreteRoll() {
		PlayOneShot(concreteRollAudioSource);
	}

	/* Trap Disable */
	public void PlayTrapDisableSound() {
		PlayOneShot(trapDisableAudioSource);
	}

	/* Items */
	public void PlayCoinSound() {
		PlayOneShot(coinAudioSource);
	}

	public void PlayChestSound() {
		PlayOneShot(chestAudioSource);
	}

	public void PlayCollectibleSound() {
		PlayOneShot(collectibleAudioSource);
	}

	public void PlayPickUpSound() {
		PlayOneShot(pickUpAudioSource);
	}

	public void PlayHammerHitSound() {
		PlayOneShot(hammerHitAudioSource);
	}

	public void PlayGroundHitSound() {
		PlayOneShot(groundHitAudioSource);
	}

	/* Teleports */
	public void PlayTeleportEnter() {
		PlayOneShot(teleportEnterAudioSource);
	}

	public void PlayTeleportExit() {
		PlayOneShot(teleportExitAudioSource);
	}

	/* Rumble */
	public void PlayRumble() {
		// Rumble, fuse burning and rolling stone use Play/Stop pairs on their own sources rather
		// than one-shots, so they can be ended on demand.
		rumbleAudioSource.Play();
	}

	public void StopRumble() {
		rumbleAudioSource.Stop();
	}

	/* Freeze Time */
	public void PlayTimeFreeze() {
		PlayOneShot(timeFreezeAudioSource);
	}

	public void PlayTimeUnfreeze() {
		PlayOneShot(timeUnfreezeAudioSource);
	}

	public void PlayHiss(AudioSource audioSource, float minVolumeDistance, float maxVolumeDistance, Transform source, Transform reference) {
		// Runs on this component until it is disabled, destroyed or has its coroutines stopped;
		// each frame volume is clamp(|dy|, min, max) / max, e.g. min 1 and max 10 give 0.4 for dy
		// 4, 0.1 for dy 0 and 1 for dy 25.
		StartCoroutine(PlayDynamic(audioSource, minVolumeDistance, maxVolumeDistance, source, reference));
	}

	public IEnumerator StopHiss(AudioSource audioSource) {
		// Callers must start or yield this enumerator; it waits for the fade, which lowers volume
		// by 0.02 per step with each step lasting at least a frame, so from full volume it takes
		// 50 steps before Stop.
		yield return StartCoroutine(StopDynamic(audioSource, 0.001f));
	}

	/* Fuse */
	public void PlayLightFuse() {
		PlayOneShot(lightFuseAudioSource);
	}

	public void PlayFuseBurning() {
		fuseBurningAudioSource.Play();
	}

	public void StopFuseBurning() {
		fuseBurningAudioSource.Stop();
	}

	/* Rolling Stone */
	public void PlayRollingStone() {
		rollingStoneAudioSource.Play();
	}

	public void StopRollingStone() {
		rollingStoneAudioSource.Stop();
	}

	/* Rocket 1/Sparky */
	public void PlayRocket1Launch() {
		PlayOneShot(rocket1LaunchAudioSource);
	}

	public void PlayFireworksDisable() {
		PlayOneShot(fireworksDisableAudioSource);
	}

	public void PlayRocket1Explode() {
		PlayOneShot(rocket1ExplodeAudioSource);
	}

	/* Rocket 2/U-Boot */
	public void PlayRocket2Launch() {
		PlayOneShot(rocket2LaunchAudioSource);
	}

	public void PlayRocket2Explode() {
		PlayOneShot(rocket2ExplodeAudioSource);
	}

	/* Rocket 3/Cluster */
	public void PlayRocket3Launch() {
		PlayOneShot(rocket3LaunchAudioSource);
	}

	public void PlayRocket3Fall() {
		PlayOneShot(rocket3FallAudioSource);
	}

	public void PlayRocket3Explode() {
		PlayOneShot(rocket3ExplodeAudioSource);
	}

	/* Dynamite */
	public void PlayDynamiteExplosion() {
		PlayOneShot(dynamiteExplosionAudioSource);
	}

	public void PlayDetonatorPress() {
		PlayOneShot(detonatorPressAudioSource);
	}

	/* Arrows */
	public void PlayArrowBodyHit() {
		// Arrow body hits play the shared solid projectile body-hit source.
		PlayOneShot(solidProjectileBodyHitAudioSource);
	}

	public void PlaySolidProjectileMetalHit() {
		PlayOneShot(solidProjectileMetalHitAudioSource);
	}

	public void PlayBowReleaseArrow() {
		PlayOneShot(bowReleaseArrowAudioSource);
	}

	/* Projectiles */
	public void PlayMagicProjectile1() {
		PlayOneShot(magicProjectile1AudioSource);
	}

	public void PlayMagicProjectileHit1() {
		PlayOneShot(magicProjectileHit1AudioSource);
	}

	public void PlayAxeThrow() {
		PlayOneShot(axeThrowAudioSource);
	}

	public void PlayNetThrow() {
		PlayOneShot(netThrowAudioSource);
	}

	public void PlayGunShot() {
		PlayOneShot(gunShotAudioSource);
	}

	/* Projectile Bridges */
	public void PlayWoodShatter() {
		PlayOneShot(woodShatterAudioSource);
	}

	public void PlayIncomingStar() {
		PlayOneShot(incomingStarAudioSource);
	}

	public void PlayEnemyDeath() {
		PlayOneShot(enemyDeathAudioSource);
	}

	public void PlayRopePickup() {
		PlayOneShot(ropePickupAudioSource);
	}
}
