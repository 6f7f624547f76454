/*
 * Runs the map's startup sequence once the map is populated. Initialize collects every level
 * button ordered by level, sets up the camera and character, reads the map details and turns input
 * off. It then plays a cutscene, animates a star change, or goes straight to StarsAnimationEnded,
 * which leads through CharacterMoveEnded to OpenLevelDetails, where input is turned back on. Awake
 * must run first, because the static SetLevelDetails writes its details through the instance.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Animates the map.
/// </summary>
public class MapAnimator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; SetLevelDetails reads it, so it fails if called before this component wakes.
    /// </summary>
    public static MapAnimator instance;

    /// <summary>
    /// The character who travels along the map.
    /// </summary>
    public RectTransform mapCharacter;

    public GameObject animatedStarsPrefab;

    public GameObject buttonPulsePrefab;

    public GameObject pointingHandPrefab;

    internal MapLevelButton[] allButtons;

    private GameObject _pulse;

    private ApplicationManager.MapDetails details;

    private void Awake()
    {
        instance = this;
    }

    internal void Initialize()
    {
        allButtons = FindObjectsOfType<MapLevelButton>().OrderBy(x => x.level).ToArray();
        MapCamera.Instance.Initialize();
        SetCharacterPosition();
        SetLevelDetails();
        // Input stays off until OpenLevelDetails turns it on again, so each path out of Initialize
        // that reaches OpenLevelDetails restores it.
        MapReferences.Instance.eventSystem.SetActive(false);
        if (CutsceneManager.ShouldPlay(CutsceneOld.Timing.OnSceneLoaded))
        {
            CutsceneManager.Play();
        }
        else if (details != null)
        {
            // Levels 1 and 2 never get the star animation; a change on level 3 from 1 to 3 stars
            // would be animated.
            if (details.starsChanged != null && details.starsChanged.levelNumber != 1 && details.starsChanged.levelNumber != 2)
            {
                AnimateStars();
            }
            else
            {
                this.StarsAnimationEnded(Area.Type.None);
            }
        }
        else
        {
            this.StarsAnimationEnded(Area.Type.None);
        }
    }

    public void SetCharacterPosition()
    {
        MapArea.Active.Route.SetFollower(mapCharacter);
        MapCamera.Focus(mapCharacter.position);
    }

    internal void CharacterMoveEnded()
    {
        if (MapArea.Active.Route.IsOnButton)
        {
            AddPulsing(MapArea.Active.Route.Current.transform.GetComponent<MapLevelButton>());
        }
        if (CutsceneManager.ShouldPlay(CutsceneOld.Timing.OnLevelButtonReached))
        {
            CutsceneManager.Play();
        }
        else
        {
            OpenLevelDetails();
        }
    }

    private void AnimateStars()
    {
        var currentButton = allButtons.First(b => b.level == this.details.starsChanged.levelNumber);
        currentButton.SetUpStars(this.details.starsChanged.oldValue);
        // The old star count is shown first, and the animated stars appear half a second later;
        // Invoke looks the method up by its name string.
        Invoke("StartStarsAnimation", 0.5f);
    }

    private void StartStarsAnimation()
    {
        var currentButton = allButtons.First(b => b.level == this.details.starsChanged.levelNumber);
        var animatedStars = Instantiate(animatedStarsPrefab, currentButton.transform);
        animatedStars.transform.localPosition = Vector2.zero;
        animatedStars.transform.localScale = Vector3.one;
        var animator = animatedStars.GetComponent<Animator>();
        animator.SetInteger(Strings.AnimatorParameters.CurrentStars, this.details.starsChanged.oldValue);
        animator.SetInteger(Strings.AnimatorParameters.EndStars, this.details.starsChanged.newValue);
    }

    /// <summary>
    /// Handles each star count the animation reports; only the final one continues the flow. With
    /// old 1 and new 3, a report of 2 is ignored and 3 continues. It reads details.starsChanged
    /// without a null check.
    /// </summary>
    public void StarsAnimationEnded(int currentStars)
    {
        if (currentStars == this.details.starsChanged.newValue)
        {
            this.StarsAnimationEnded(Area.Type.None);
        }
    }

    public void StarsAnimationEnded(Area.Type area = Area.Type.None)
    {
        // if is a cutscene, do it
        if (CutsceneManager.ShouldPlay(CutsceneOld.Timing.OnLevelPassed))
        {
            CutsceneManager.Play();
        }
        else
        {
            CharacterMoveEnded();
        }
    }

    public static void SetLevelDetails()
    {
        // The result can be null; Initialize and OpenLevelDetails both check for that.
        instance.details = ApplicationManager.Instance.GetMapDetails();
    }

    internal void OpenLevelDetails()
    {
        if (this.details != null)
        {
            if (details.openLevelDetails != null)
            {
                // If the requested level has no button in this scene, input is restored and
                // nothing opens.
                var button = allButtons.FirstOrDefault(b => b.level == details.openLevelDetails);
                if (button == null)
                {
                    MapReferences.Instance.eventSystem.SetActive(true);
                    return;
                }

                var level = allButtons.First(b => b.level == details.openLevelDetails).level;
                MapUIManager.Instance.OpenLevelDetails((int)details.openLevelDetails, level, allButtons.First(b => b.level == details.openLevelDetails).area);
            }
        }
        MapReferences.Instance.eventSystem.SetActive(true);
    }

    private void HandleLevelDetails(ActionResult result)
    {
        if (MapReferences.Instance.levelDetails.gameObject.activeInHierarchy && result == ActionResult.Success && CognitoWrapper.GetLevelScore(1) >= 0)
        {
            MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.LevelDetails, false);
        }
    }

    /// <summary>
    /// At most one pulse exists, because the previous one is destroyed first. It takes the button's
    /// parent and anchored position, and as the first sibling it is drawn behind the buttons.
    /// </summary>
    private void AddPulsing(MapLevelButton button)
    {
        if (_pulse != null)
        {
            Destroy(_pulse);
        }
        _pulse = Instantiate(buttonPulsePrefab);
        _pulse.transform.SetParent(button.transform.parent, false);
        _pulse.GetComponent<RectTransform>().anchoredPosition = button.GetComponent<RectTransform>().anchoredPosition;
        _pulse.transform.SetAsFirstSibling();
    }
}
