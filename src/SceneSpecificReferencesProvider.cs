using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// An asset that finds, for the scene that is open, the objects an asset can't hold a reference
/// to: the scene's UI animator, its audio and its mixer.
/// </summary>
[CreateAssetMenu(fileName = "Scene Specific References Provider", menuName = "FENVOZO/Scene Specific References Provider")]
public class SceneSpecificReferencesProvider : ScriptableObject
{
    public string CurrentSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    /// <summary>
    /// Null in scenes without a shop.
    /// </summary>
    public Animator UIAnimator
    {
        get
        {
            if (Strings.IsMapScene(CurrentSceneName))
                return MapReferences.Instance.uiAnimator;
            if (CurrentSceneName.Equals(Strings.Scenes.GAME))
                return GameReferences.Instance.uiAnimator;
            if (CurrentSceneName.Equals(Strings.Scenes.MANSION))
                return MansionReferences.Instance.uiAnimator;
            return null;
        }
    }

    /// <summary>
    /// The mixer of the named scene's audio, or null for a scene without one.
    /// </summary>
    public AudioMixer GetMixer(string sceneName)
    {
        if (Strings.IsMapScene(sceneName))
            return MapAudio.Instance.mixer;

        switch (sceneName)
        {
            case Strings.Scenes.MENU:
                return MenuAudio.Instance.mixer;
            case Strings.Scenes.GAME:
                return GameAudio.Instance.mixer;
            case Strings.Scenes.MANSION:
                return MansionAudio.Instance.mixer;
            case Strings.Scenes.TROPHY_ROOM:
                return TrophyRoomAudio.Instance.mixer;
            default:
                return null;
        }
    }

    public void PlaySmallButton()
    {
        if (Strings.IsMapScene(CurrentSceneName))
            MapAudio.Instance.PlaySmallButton();
        else if (CurrentSceneName.Equals(Strings.Scenes.GAME))
            GameAudio.Instance.PlaySmallButton();
        else if (CurrentSceneName.Equals(Strings.Scenes.MANSION))
            MansionAudio.Instance.PlaySmallButton();
    }
}
