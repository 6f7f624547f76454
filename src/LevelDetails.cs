/*
 * Drives the level details popup opened from the map. Setting ThisLevel loads the level model and
 * fills the title and star display. The energy count on the play button follows the static Energy
 * and start-up events, subscribed in Awake and removed in OnDestroy. Play starts the level through
 * ApplicationManager and spends one energy unless energy is unlimited. After one second it loads
 * the game for Area. With no energy it closes itself and opens the buy-energy panel.
 */
using System.Collections;
using Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelDetails : MonoBehaviour
{
    /// <summary>
    /// The level selected from the map.
    /// </summary>
    public int ThisLevel
    {
        get
        {
            return _level;
        }

        set
        {
            // The level model built from the level's XML is kept for Play, which passes it to
            // ApplicationManager.
            selectedLevel = ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(value));
            _level = value;

            // The level number is shown as is when selectedLevelIndex is above zero; otherwise it
            // goes through MapLevelButton.RemappedLevelTitle. MapUIManager.OpenLevelDetails
            // overwrites this text right after setting ThisLevel.
            title.text = "Level " + (ApplicationManager.Instance.selectedLevelIndex > 0 ? value : MapLevelButton.RemappedLevelTitle(value));

            // This local `stars` hides the stars field, which is why the loop uses this.stars.
            int stars = Stars.Level[value];

            // hack to just display the correct star of a level
            for (int i = 0; i < this.stars.Length; i++)
            {
                // Only the object at index stars − 1 stays active. With 2 stars, this.stars[1] is
                // on and the rest are off; with 0 stars, none are active.
                this.stars[i].SetActive(i + 1 == stars);
            }
        }
    }

    /// <summary>
    /// The area this level belongs to;
    /// </summary>
    public Area.Type Area { get; internal set; }

    [Header("Large Panel")]
    public TextMeshProUGUI title;

    [Header("Small Panel")]
    public GameObject leaderboard;
    public GameObject connectToFacebook;

    [Header("Stars")]
    public GameObject[] stars;

    [Header("Play Button")]
    public Button playButton;
    public TextMeshProUGUI amount;
    public Animator cupAnimator;

    [Header("Close Button")]
    public GameObject closeButton;

    private Model.Level selectedLevel;
    private int _level;

    private void Awake()
    {
        AnalyticsManager.SendPopupOpened(Popup.LevelDetails);

        Energy.ValueChanged.AddListener(OnEnergyChanged);

        AmazonManager.StartUpCompleted.AddListener(OnStartUpCompleted);
    }

    private void OnEnergyChanged(int v)
    {
        // Unlimited energy shows an empty label instead of a number.
        amount.text = Energy.IsUnlimited ? string.Empty : v.ToString();
    }

    private void OnStartUpCompleted(ActionResult r)
    {
        if (r == ActionResult.Success)
        {
            amount.text = Energy.IsUnlimited ? string.Empty : Energy.Current.ToString();
        }
    }

    /// <summary>
    /// The energy and start-up events are static and outlive this popup, so its handlers are removed here.
    /// </summary>
    private void OnDestroy()
    {
        Energy.ValueChanged.RemoveListener(OnEnergyChanged);
        AmazonManager.StartUpCompleted.RemoveListener(OnStartUpCompleted);
    }

    private void OnEnable()
    {
        if (!closeButton.activeInHierarchy)
        {
            // The close button is enabled only once level 1 has a score of 0 or more. Once it is
            // active, this check is skipped.
            if (CognitoWrapper.GetLevelScore(1) >= 0)  // hack for the tutorial
            {
                closeButton.SetActive(true);
            }
        }

        amount.text = Energy.IsUnlimited ? string.Empty : Energy.Current.ToString();
    }

    public void Play()
    {
        if (Energy.Current > 0)
        {
            ApplicationManager.Instance.PlayLevel(this.selectedLevel, ThisLevel);
            // The button is disabled so a second click during the one-second wait cannot start the
            // level or spend energy again.
            playButton.interactable = false;
            // Records the active zone so the game knows where to return afterwards.
            Zone.ReturnTo = Zone.Active.type;

            StartCoroutine(PlayCoroutine());
        }
        else
        {
            gameObject.SetActive(false);
            MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.BuyEnergy, true);
        }

    }

    private IEnumerator PlayCoroutine()
    {
        if (!Energy.IsUnlimited)
        {
            // With unlimited energy, none of this runs: no cup animation, no energy spent and no
            // sync.
            cupAnimator.SetTrigger(Strings.AnimatorParameters.React);
            Energy.Current--;
            // The dataset is synchronized after the decrement so the spent energy is stored.
            AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, false);
        }

        yield return new WaitForSeconds(1f);
        MapToGameLoader.Load(this.Area, -1);
    }
}
