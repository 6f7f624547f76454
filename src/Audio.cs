using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using Random = UnityEngine.Random;

/// <summary>
/// Shared base for scene audio. The static setters map an AudioState to a mixer level and store it
/// through CognitoWrapper, so one call both applies and remembers the choice.
/// </summary>
public abstract class Audio : MonoBehaviour {
	public enum AudioState {
		On,
		Off,
		None
	}

	/// <summary>
	/// -80 dB is the lowest level a Unity mixer group takes, so Off means silence while the sources
	/// keep playing.
	/// </summary>
	protected const float MIN_VOLUME = -80f;
	protected const float DEFAULT_VOLUME = 0f;
	public const float DEFAULT_MENU_MUSIC_VOLUME = -5f;
	public const float DEFAULT_TRAVEL_LOG_MUSIC_VOLUME = -5f;
	public const float DEFAULT_MAP_MUSIC_VOLUME = -5f;
	public const float DEFAULT_MANSION_MUSIC_VOLUME = -5f;
	public const float DEFAULT_GAME_MUSIC_VOLUME = -8f;

	/// <summary>
	/// Gets the music state.
	/// </summary>
	/// <returns><c>true</c>, if music state was gotten, <c>false</c> otherwise.</returns>
	static bool GetMusicState() {
		// Any state other than Off, including None, reads as enabled.
		bool hasKey = true;
		switch (CognitoWrapper.MusicState) {
			case AudioState.On:
				hasKey = true;
				break;
			case AudioState.Off:
				hasKey = false;
				break;
		}

		return hasKey;
	}

	/// <summary>
	/// Gets the sound state.
	/// </summary>
	/// <returns><c>true</c>, if sound state was gotten, <c>false</c> otherwise.</returns>
	static bool GetSoundState() {
		bool hasKey = true;
		switch (CognitoWrapper.SoundState) {
			case AudioState.On:
				hasKey = true;
				break;
			case AudioState.Off:
				hasKey = false;
				break;
		}

		return hasKey;
	}

	/// <summary>
	/// Sets the sound state.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	/// <param name="mixer">Mixer.</param>
	public static void SetSoundState(AudioState value, AudioMixer mixer) {
		// None leaves the mixer level as it is, yet it is still stored below.
		switch (value) {
			case AudioState.On:
				mixer.SetFloat("FXVolume", DEFAULT_VOLUME);
				break;
			case AudioState.Off:
				mixer.SetFloat("FXVolume", MIN_VOLUME);
				break;
		}

		CognitoWrapper.SoundState = value;
	}

	/// <summary>
	/// Sets the music state.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	/// <param name="mixer">Mixer.</param>
	public static void SetMusicState(AudioState value, AudioMixer mixer, float defaultVolume = DEFAULT_VOLUME) {
		switch (value) {
			case AudioState.On:
				mixer.SetFloat("MusicVolume", defaultVolume);
				break;
			case AudioState.Off:
				mixer.SetFloat("MusicVolume", MIN_VOLUME);
				break;
		}

		CognitoWrapper.MusicState = value;
	}

	/// <summary>
	/// Plays the one shot.
	/// </summary>
	/// <param name="audioSource">Audio source.</param>
	protected void PlayOneShot(AudioSource audioSource) {
		audioSource.PlayOneShot(audioSource.clip);
	}

	/// <summary>
	/// Plays the one shot random.
	/// </summary>
	/// <param name="audioSource">Audio source.</param>
	/// <param name="clips">Clips.</param>
	protected void PlayOneShotRandom(AudioSource audioSource, AudioClip[] clips) {
		// The int overload excludes the upper bound, so the index runs from 0 to Length - 1. clips
		// must hold at least one clip.
		int randomClip = Random.Range(0, clips.Length);
		audioSource.PlayOneShot(clips[randomClip]);
	}

	/// <summary>
	/// Scales the volume accordingly given the volume constraints and distances between Anvil and the source of dynamic.
	/// </summary>
	/// <param name="audioSource">Audio source.</param>
	/// <param name="minVolumeDistance">Minimum volume distance.</param>
	/// <param name="maxVolumeDistance">Max volume distance.</param>
	/// <param name="source">Source.</param>
	/// <param name="reference">Reference.</param>
	protected IEnumerator PlayDynamic(AudioSource audioSource, float minVolumeDistance, float maxVolumeDistance, Transform source, Transform reference) {
		audioSource.Play();
		// Update the audio source infinitely, scaling the volume accordingly
		while (true) {
			// Only vertical distance counts. With min 2 and max 10, a gap of 5 gives volume 0.5, a
			// gap of 1 clamps to 0.2 and a gap of 20 clamps to 1, so farther means louder.
			// maxVolumeDistance must not be zero.
			float distanceFromReference = Mathf.Abs(source.position.y - reference.position.y);
			distanceFromReference = Mathf.Clamp(distanceFromReference, minVolumeDistance, maxVolumeDistance);
			float percentage = distanceFromReference / maxVolumeDistance;
			audioSource.volume = percentage;

			yield return null;
		}
	}

	/// <summary>
	/// Stops the dynamic.
	/// </summary>
	/// <param name="audioSource">Audio source.</param>
	protected IEnumerator StopDynamic(AudioSource audioSource, float time) {
		// Each step lowers the volume by 0.02, so a source at full volume takes 50 steps, each at
		// least one frame long.
		while (audioSource.volume > 0f) {
			audioSource.volume -= 0.02f;
			yield return new WaitForSeconds(time);
		}

		audioSource.Stop();
	}

	public abstract void PlaySmallButton();
	public abstract void PlayCloseButton();
}
