/*
 * Mutes music and sound effects around an ad and restores them afterwards. On every active-scene
 * change it fetches that scene's audio mixer from the references provider. Loading, splash, travel
 * log, creator and special-map scenes are skipped, so the mixer field keeps the last other scene's
 * mixer. SetAudio(false) snapshots the player's saved music and sound states before switching both
 * off, and SetAudio(true) reapplies that snapshot.
 */
using static Audio;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "Scene Specific References Provider", menuName = "FENVOZO/Scene Specific References Provider")]
public class AdAudioHandler : ScriptableObject
{
    [SerializeField]
    private SceneSpecificReferencesProvider _references = null;

    private AudioMixer _mixer = null;
    private AudioState _initialMusicState, _initialFXState;

    private void OnEnable()
    {
        SceneManager.activeSceneChanged += GetMixer;
    }

    private void GetMixer(Scene previous, Scene current)
    {
        if (!current.name.Equals("Loading") &&
            !current.name.Equals("Splash Screen") &&
            !current.name.Equals("TravelLog") &&
            !Strings.IsCreatorScene(current.name) &&
            !Strings.IsSpecialMapScene(current.name))
        {
            _mixer = _references.GetMixer(current.name);
        }
    }

    private void GetInitialStates()
    {
        _initialMusicState = CognitoWrapper.MusicState;
        _initialFXState = CognitoWrapper.SoundState;
    }

    private void SetMusic(bool value)
    {
        if (value)
        {
            Audio.SetMusicState(_initialMusicState, _mixer, 0f);
        }
        else
        {
            Audio.SetMusicState(AudioState.Off, _mixer, 0f);
        }
    }

    private void SetSound(bool value)
    {
        if (value)
        {
            Audio.SetSoundState(_initialFXState, _mixer);
        }
        else
        {
            Audio.SetSoundState(AudioState.Off, _mixer);
        }
    }

    public void SetAudio(bool value)
    {
        // Only the muting call takes the snapshot, so a true call restores whatever the last false
        // call captured.
        if(value == false)
        {
            GetInitialStates();
        }

        SetMusic(value);
        SetSound(value);
    }
}
