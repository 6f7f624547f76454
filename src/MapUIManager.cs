/*
 * Central controller of the map scene UI, reached through the static Instance. Awake replaces the
 * start-up handlers and requests friend scores and pending gifts. It requests them again once the
 * DynamoDB tables report loaded. Start fills the map, links the static Energy, GoldBars and gift
 * events to the info tab and the notification icon, and decides which mansion and travel log
 * buttons to show. Most public methods are button hooks: they set a bool on
 * MapReferences.Instance.uiAnimator to open or close a popup, or they load another scene or zone.
 * OnDestroy removes its handlers from the static events and clears Instance.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class MapUIManager : MonoBehaviour
{
    [Serializable]
    public struct LevelDetailsStruct
    {
        public TextMeshProUGUI title;
        public GameObject[] stars;
    }

    [Serializable]
    public struct GameInfoDetailsUI
    {
        [FormerlySerializedAs("diamondsText")]
        public TextMeshProUGUI goldBarsText;
        public TextMeshProUGUI livesText;
        public GameObject livesLimitedObject;
        public GameObject livesUnlimitedObject;
    }

    public static MapUIManager Instance { get; set; }

    public LevelDetailsStruct levelDetails;
    public FriendsLeaderboard friendsLeaderboard;

    public GameInfoDetailsUI infoTab;
    public RectTransform mapScrollViewContent;

    public GameObject trophiesTutorial;

    public GameObject mansionButton;
    public GameObject travelLogButton;
    public GameObject mansionNotification;
    public TextMeshProUGUI mansionNotificationText;

    internal UnityEvent GoldBarsPurchased = new UnityEvent();

    public TextMeshProUGUI endMessageText;

    public static float mapHeight;

    /// <summary>
    /// This PlayerPrefs key stores the short date string of the last time the watch-an-ad popup was
    /// offered.
    /// </summary>
    private const string WATCH_AN_AD_PREF = "AdLastWatched";
    private const string localNotificationID = "localNotificationIDREMAINDER";

    /// <summary>
    /// This looks up the popup through MapReferences on every access instead of caching it.
    /// </summary>
    private LevelDetails LevelDetails { get { return MapReferences.Instance.levelDetails; } }
    private int SelectedLevel { get; set; }

    private void Awake()
    {
        // The first instance wins. OnDestroy resets Instance to null so the next map scene can
        // register its own.
        if (Instance == null)
            Instance = this;

        // RemoveAllListeners drops every StartUpCompleted handler registered before this point,
        // leaving this one and any added later.
        AmazonManager.StartUpCompleted.RemoveAllListeners();
        AmazonManager.StartUpCompleted.AddListener(r =>
        {
            ApplicationManager.Instance.selectedLevelIndex = 0;
            MapReferences.Instance.loading.SetActive(false);

            if (r == ActionResult.Success)
            {
                // On success, the last zone is marked as loaded before the map is reloaded.
                Zone.Loaded = Map.GetLastZone();
                MapToGameLoader.LoadMap();
            }
        });

        AmazonManager.FacebookManager.LogInFailed.RemoveAllListeners();
        // OnTablesLoaded unsubscribes itself, so the second request for scores and gifts happens
        // only once.
        AmazonManager.DynamoDBManager.AreTablesLoaded.OnValueChange += OnTablesLoaded;

        AmazonManager.FacebookManager.Disconnected.AddListener(OnFacebookLogout);

        DynamoDBWrapper.GetUsersFriendScores();
        DynamoDBWrapper.GetPendingGifts();

        HandleRemainderNotification();
    }

    private void Start()
    {
        Map.Populate();
        SelectedLevel = 1;

        // When remote data becomes ready, the value events are re-raised with the current values
        // so every listener refreshes.
        CognitoWrapper.DataReady.AddListener(() => Energy.ValueChanged.Invoke(Energy.Current));
        Energy.ValueChanged.AddListener(UpdateEnergyDisplay);
        Energy.ValueIncreased.AddListener(PlayEnergyAnimation);
        // Draws the display once now, because ValueChanged only updates it on later changes.
        UpdateEnergyDisplay(Energy.Current);

        CognitoWrapper.DataReady.AddListener(() => GoldBars.ValueChanged.Invoke(GoldBars.Current));
        GoldBars.ValueChanged.AddListener(UpdateGoldBarDisplay);
        infoTab.goldBarsText.text = GoldBars.Current.ToString();
        infoTab.livesText.text = Energy.Current.ToString();

        DynamoDBWrapper.GiftsLoaded.AddListener(SetNotificationIcon);
        // Gifts may already be loaded before this subscription, so the current count is applied
        // once here.
        if (DynamoDBWrapper.PendingGifts.Count > 0)
        {
            SetNotificationIcon();
        }

        HandleMansionNotification();
        mansionButton.SetActive(CognitoWrapper.GetLastLevelPassed() > 4);
        travelLogButton.SetActive(Zone.HasBeenVisited(Zone.Type.Zone2));

        if (CognitoWrapper.GetLastLevelPassed() == 5 && !CutsceneTrophyRoomIntroMain.IsStored())
        {
            mansionButton.SetActive(false);
        }

    }

    /// <summary>
    /// Energy, GoldBars, gifts and Facebook logout events are static and outlive this scene, so these handlers are removed
    /// here.
    /// </summary>
    public void OnDestroy()
    {
        Energy.ValueChanged.RemoveListener(UpdateEnergyDisplay);
        Energy.ValueIncreased.RemoveListener(PlayEnergyAnimation);
        GoldBars.ValueChanged.RemoveListener(UpdateGoldBarDisplay);
        DynamoDBWrapper.GiftsLoaded.RemoveListener(SetNotificationIcon);
        AmazonManager.FacebookManager.Disconnected.RemoveListener(OnFacebookLogout);
        Instance = null;
    }

    private void HandleMansionNotification()
    {
        if (CognitoWrapper.PendingTrophies > 0)
        {
            mansionNotification.SetActive(true);
            mansionNotificationText.text = CognitoWrapper.PendingTrophies.ToString();
        }
        else
        {
            mansionNotification.SetActive(false);
        }
    }

    private void OnGoldBarsPurchased()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, false);
    }

    private void OnFacebookLogout()
    {
        // reload the current scene
        SceneLoader.Load("Map", true);
    }

    private void OnTablesLoaded()
    {
        AmazonManager.DynamoDBManager.AreTablesLoaded.OnValueChange -= OnTablesLoaded;
        DynamoDBWrapper.GetUsersFriendScores();
        DynamoDBWrapper.GetPendingGifts();
    }

    private void HandleRemainderNotification()
    {
    }

    public void OpenLevelDetails(int level, int title, Area.Type area)
    {
        // A positive title is used as is; zero or negative goes through RemappedLevelTitle.
        string titleLbl = title > 0 ? title.ToString() : MapLevelButton.RemappedLevelTitle(title).ToString();

        // ThisLevel is set before the title is written, because its setter also writes title.text;
        // the label from this method is the one that stays.
        this.LevelDetails.ThisLevel = level;
        this.LevelDetails.title.text = "Level " + titleLbl;

        ApplicationManager.Instance.selectedLevelTitle = "Level " + titleLbl;
        this.LevelDetails.Area = area;
        friendsLeaderboard.Level = level.ToString();

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.LevelDetails, true);
    }

    public void HideLevelDetails()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.LevelDetails, false);
    }

    public void OpenMessages()
    {

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Messages, true);
    }

    public void HideMessages()
    {

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Messages, false);
    }

    public void OpenUnlockZone()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.UnlockZone, true);
    }

    public void OpenWatchAnAd()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.WatchAnAd, true);
    }

    public void OpenCongratulationsPopup()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Congratulations, true);
    }

    public void OpenEndMessage()
    {
        string text1 = "Congratulations on completing ";
        string text2 = " levels. More levels are coming in a future update!";
        // The message uses the second entry of the active area's levelRange. For example, 60 gives
        // "Congratulations on completing 60 levels. More levels are coming in a future update!"
        this.endMessageText.text = text1 + MapArea.Active.levelRange[1] + text2;

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.EndMessage, true);
    }

    public void HideUnlockZone()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.UnlockZone, false);
    }

    public void HideGoldBarShop()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, false);
    }

    public void HideEnergyPanel()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.BuyEnergy, false);
    }

    public void HideWatchAnAd()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.WatchAnAd, false);
    }

    public void HideEndMessage()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.EndMessage, false);
    }

    public void BuyCurrency()
    {
        ShopManager.OpenWithSection(ShopSection.GoldBars);
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
    }

    public void LivesButtonPressed()
    {
        // With unlimited energy the lives button does nothing.
        if (!Energy.IsUnlimited) MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.BuyEnergy, true);
    }

    public void UpdateEnergyDisplay(int newValue)
    {
        // The limited and unlimited objects get opposite values, and the number is written either
        // way.
        infoTab.livesUnlimitedObject.SetActive(Energy.IsUnlimited);
        infoTab.livesLimitedObject.SetActive(!Energy.IsUnlimited);
        infoTab.livesText.text = newValue.ToString();
    }

    private void PlayEnergyAnimation()
    {
        MapReferences.Instance.sideBarsDisplayAnimator.SetTrigger(Strings.AnimatorParameters.Energy);
    }

    private void UpdateGoldBarDisplay(int newValue)
    {
        infoTab.goldBarsText.text = newValue.ToString();
    }

    #region Public Methods

    public void SetNotificationIcon()
    {
        // The count text is updated only while gifts are pending; at zero only the icon is hidden.
        if (DynamoDBWrapper.PendingGifts.Count > 0)
        {
            MapReferences.Instance.messagesNotificationIcon.SetActive(true);
            MapReferences.Instance.messagesNotificationText.text = DynamoDBWrapper.PendingGifts.Count.ToString();
        }
        else
        {
            MapReferences.Instance.messagesNotificationIcon.SetActive(false);
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Checks if watching an Ad has been completed and is ready 
    /// for a new one; afterwards updates the date in the preferences.
    /// </summary>
    private void DisplayWatchAnAd(bool isPlayable)
    {
        // The first call only stores today's date and offers no ad. Later calls with isPlayable
        // open the popup when UnbiasedTime.Now is on a later calendar day than the stored date,
        // then store the new date. For example, a date stored yesterday lets it open once today.
        if (!PlayerPrefs.HasKey(WATCH_AN_AD_PREF))
        {
            PlayerPrefs.SetString(WATCH_AN_AD_PREF, UnbiasedTime.Now.ToShortDateString());
        }
        else
        {
            if (isPlayable == true)
            {
                // The date is parsed back from the same short-date format it was written with.
                DateTime preferencesDate = Convert.ToDateTime(PlayerPrefs.GetString(WATCH_AN_AD_PREF));
                DateTime nowDate = UnbiasedTime.Now;

                if (nowDate.Date > preferencesDate.Date)
                {
                    PlayerPrefs.SetString(WATCH_AN_AD_PREF, nowDate.ToShortDateString());
                    OpenWatchAnAd();
                }
            }
        }
    }

    public void LoadMansionSceneDelayed()
    {
        // Invoke looks up the method by its name string, so renaming LoadMansionScene means this
        // text must change too. The scene loads 0.3 seconds later.
        Invoke("LoadMansionScene", 0.3f);
    }

    private void LoadMansionScene()
    {
        SceneLoader.Load("Mansion", true);
    }

    public void LoadTravelLog()
    {
        // Unlike the mansion and the map reload, the travel log and trophy room load directly
        // through SceneManager, not through SceneLoader.
        SceneManager.LoadScene("TravelLog");
    }

    public void LoadTrophyRoom()
    {
        SceneManager.LoadScene("TrophyRoom");
    }

    public void LoadHalloweenMap()
    {
        // The seasonal maps change zone through Map.TravelTo instead of loading a named scene.
        Map.TravelTo(Zone.Type.Halloween);
    }

    public void LoadChristmasMap()
    {
        Map.TravelTo(Zone.Type.Christmas);
    }

    #endregion
}
