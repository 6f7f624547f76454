using System.Collections;
using UnityEngine;

/// <summary>
/// Switches between the hall, trophy room and pet room through three private events. Only the first
/// instance to wake becomes Instance.
/// </summary>
public class MansionUIManager : MonoBehaviour
{
    public GameObject trophyRoom;
    public GameObject trophyRoomUI;
    public GameObject roomsParent;
    public GameObject exitMansionButton;
    [Space]
    public GameObject trophyRoomParticles;
    [Space]
    public GameObject trophiesTutorial;
    public GameObject trophiesTutorialPopup;

    internal UnityEngine.Events.UnityEvent GoldBarsPurchased = new UnityEngine.Events.UnityEvent();

    private UnityEngine.Events.UnityEvent EnteredTrophyRoom = new UnityEngine.Events.UnityEvent();
    private UnityEngine.Events.UnityEvent EnteredPetRoom = new UnityEngine.Events.UnityEvent();
    private UnityEngine.Events.UnityEvent EnteredHall = new UnityEngine.Events.UnityEvent();

    public static MansionUIManager Instance { get; set; }

    private bool ShouldShowPetRoomIntroduction
    {
        get
        {
            return PlayerPrefs.GetInt("Pet Room Entered", 0) == 0;
        }
    }

    private void Awake()
    {
        // A later instance keeps running but is not reachable through Instance.
        if (Instance == null)
            Instance = this;
    }

    private void OnEnable()
    {
        EnteredTrophyRoom.AddListener(OnEnteredTrophyRoom);
        EnteredPetRoom.AddListener(OnEnteredPetRoom);
        EnteredHall.AddListener(OnEnteredHall);
    }

    private void Start()
    {
        // This listener is added in Start, so raising GoldBarsPurchased before Start has run
        // reaches no handler.
        GoldBarsPurchased.AddListener(OnGoldBarsPurchased);

        HandleTrophyRoomParticles();
        
        if (CutsceneManager.ShouldPlay(CutsceneOld.Timing.OnSceneLoaded))
            CutsceneManager.Play();
    }

    #region Events & Triggers

    /// <summary>
    /// Hides the UI when the user clicks the button for buying gold bars.
    /// </summary>
    private void OnGoldBarsPurchased()
    {
        MansionReferences.Instance.uiAnimator.SetTrigger(Strings.AnimatorParameters.Hide);
    }

    /// <summary>
    /// Triggers the EnteredTrophyRoom event.
    /// </summary>
    public void EnterTrophyRoom()
    {
        // The event is raised before the tutorial check, so the room opens whatever the tutorial
        // state is.
        EnteredTrophyRoom.Invoke();

        // Finish the trophy tutorial.
        if (CognitoWrapper.TrophiesTutorialState == TrophiesTutorialState.BeforeOpenedTrophyRoom)
        {
            // Only the BeforeOpenedTrophyRoom state advances. Later entries leave the state alone
            // and do not sync again.
            CognitoWrapper.TrophiesTutorialState = TrophiesTutorialState.Finished;

            trophiesTutorial.SetActive(false);
            
            // Pushes the finished tutorial state into the game progress dataset so it persists.
            AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, false);
        }
        
    }

    [System.Obsolete("Not used. Saved for possible future usage")]
    public IEnumerator OpenTrophiesTutorialPopup(float delay)
    {
        yield return new WaitForSeconds(delay);
        trophiesTutorialPopup.SetActive(true);
        trophiesTutorial.SetActive(false);

        CognitoWrapper.TrophiesTutorialState = TrophiesTutorialState.Finished;
        AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, false);
    }

    /// <summary>
    /// Triggers the EnteredPetRoom event.
    /// </summary>
    public void EnterPetRoom()
    {
        EnteredPetRoom.Invoke();
    }

    /// <summary>
    /// Triggers the EnteredHall event and deactivates all rooms.
    /// </summary>
    public void ExitRoom()
    {
        EnteredHall.Invoke();

        // Deactivates every child of roomsParent, not only the trophy room.
        for (int i = 0; i < roomsParent.transform.childCount; i++)
            roomsParent.transform.GetChild(i).gameObject.SetActive(false);
    }
    #endregion

    #region Event listeners
    /// <summary>
    /// Disables the "Exit Mansion" button and renders the trophy room and its UI.
    /// </summary>
    private void OnEnteredTrophyRoom()
    {
        exitMansionButton.SetActive(false);
        trophyRoom.SetActive(true);
        trophyRoomUI.SetActive(true);
    }

    /// <summary>
    /// Disables the "Exit Mansion" button, the trophy room and its UI.
    /// </summary>
    private void OnEnteredPetRoom()
    {
        exitMansionButton.SetActive(false);
        trophyRoom.SetActive(false);
        trophyRoomUI.SetActive(false);
    }

    /// <summary>
    /// Disables the trophy room, its UI and enables the "Exit Mansion" button.
    /// </summary>
    private void OnEnteredHall()
    {
        trophyRoom.SetActive(false);
        trophyRoomUI.SetActive(false);
        exitMansionButton.SetActive(true);

        // Re-checked on return because trophies revealed inside a room lower the pending count.
        HandleTrophyRoomParticles();
    }
    #endregion

    /// <summary>
    /// Disables the trophy room particles if the player has no pending trophies.
    /// </summary>
    private void HandleTrophyRoomParticles()
    {
        if (CognitoWrapper.PendingTrophies > 0)
            trophyRoomParticles.SetActive(true);
        else
            trophyRoomParticles.SetActive(false);
    }

    #region Gold Bar Shop functionality
    /// <summary>
    /// Switches the UI to the shop state and hides the gold bars.
    /// Disables the pet room swipe functionality.
    /// </summary>
    public void OpenGoldBarShop()
    {
        MansionReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
        MansionReferences.Instance.goldBarsAnimator.SetTrigger(Strings.AnimatorParameters.Hide);
        // Keeps the pet room from changing page while the shop covers it. CloseGoldBarShop turns
        // swiping back on.
        MansionReferences.Instance.petRoomSwipeManager.isEnabled = false;
    }

    /// <summary>
    /// Shows the gold bars.
    /// Enables the pet room swipe functionality.
    /// </summary>
    public void CloseGoldBarShop()
    {
        MansionReferences.Instance.goldBarsAnimator.SetTrigger(Strings.AnimatorParameters.Show);
        MansionReferences.Instance.petRoomSwipeManager.isEnabled = true;
    }

    /// <summary>
    /// Exits the mansion after 0.3s to make sure the gold bar animation has played.
    /// </summary>
    public void ExitMansionDelayed()
    {
        // Invoked by method name, so renaming ExitMansion silently stops the scene change.
        Invoke("ExitMansion", 0.3f);
    }

    /// <summary>
    /// Loads the Map scene.
    /// </summary>
    private void ExitMansion()
    {
        SceneLoader.Load("Map", true);
    }
    #endregion
}
