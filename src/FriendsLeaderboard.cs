/*
 * Shows a per-level leaderboard of this player and their friends, built from the scores held in
 * DynamoDBWrapper.Scores, plus a button that sends gifts to every friend at once. When the tables
 * are loaded, OnEnable filters and sorts the scores for Level into LevelScores and then creates
 * one cell per entry under cellContent. OnDisable destroys those cells and restores the content
 * size, so every enable rebuilds the list from scratch. ConnectToFacebook subscribes
 * UpdateLeaderboard to FriendsScoresLoaded before logging in, so the list rebuilds once friend
 * scores arrive. SendGiftsToAllFriends disables the send buttons, then waits for
 * BatchDataInsertComplete to either record the sends or re-enable the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Events;
using System.Linq;
using UnityEngine.SceneManagement;

public class FriendsLeaderboard : MonoBehaviour
{
    /// <summary>
    /// Only the first Awake assigns this; later instances leave it pointing at the first one.
    /// </summary>
    public static FriendsLeaderboard Instance { get; set; }

    public GameObject leaderboard;
    public GameObject connectToFacebook;
    public RectTransform cellContent;
    public GameObject cellPrefab;
    public GameObject inviteFriendsCellPrefab;
    public Button sendGiftsButton;
    public TextMeshProUGUI connectToFacebookText;
    public GameObject temporarilyUnavailable;

    /// <summary>
    /// Held as a string key into each user's score map; GetScoresForLevel also runs int.Parse on
    /// it, so it must hold a number before this component is enabled with tables loaded.
    /// </summary>
    public string Level { get; set; }
    /// <summary>
    /// Maps a Facebook ID to a score for Level, rebuilt from a descending sort; PopulateLeaderboard
    /// reads it in enumeration order to assign rank numbers.
    /// </summary>
    private Dictionary<string, int> LevelScores { get; set; }
    public List<GameObject> Cells { get; set; }

    /// <summary>
    /// Captured on each enable with loaded tables and written back on disable, undoing any growth
    /// from the added cells.
    /// </summary>
    private Vector2 _initialCellContentSize;

    /// <summary>
    /// Captured once in Awake; the connect flow uses it to pick map or game UI and sounds.
    /// </summary>
    private string _currentScene;

    /// <summary>
    /// Kept from SendGiftsToAllFriends until OnBatchDataInsertComplete, so the success branch knows
    /// which recipients to record.
    /// </summary>
    private List<TGifts> GiftsToSend { get; set; }

    private string ThisUserFacebookID
    {
        get
        {
            return AmazonManager.FacebookManager.ThisUser.ID;
        }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        connectToFacebookText.text = "Connect to   \nto play with your friends\nand earn " + 30 + "x";
        // After startup, refresh which panel is shown; on failure, drop any pending
        // UpdateLeaderboard listener so a connect attempt does not trigger a rebuild.
        AmazonManager.StartUpCompleted.AddListener(r => 
        {
            HandleVisibility();
            if (r == ActionResult.Failure)
            {
                DynamoDBWrapper.FriendsScoresLoaded.RemoveListener(UpdateLeaderboard);
            }
        });

        _currentScene = SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// Fresh collections are created on each enable; reusing the old LevelScores would make
    /// Dictionary.Add throw on IDs already present. GetScoresForLevel must run before
    /// PopulateLeaderboard, which only reads LevelScores.
    /// </summary>
    private void OnEnable()
    {
        HandleVisibility();

        if (!AmazonManager.Instance.dynamoDB)
        {
            return;
        }

        if (AmazonManager.DynamoDBManager.AreTablesLoaded.Value == true)
        {
            _initialCellContentSize = cellContent.sizeDelta;
            LevelScores = new Dictionary<string, int>();
            Cells = new List<GameObject>();
            // Scrolls the content back to the top for the new list.
            cellContent.transform.localPosition = new Vector2(0, 0);
            GetScoresForLevel();
            HandleSendToAllButton();

            // Ranks start at 1 for the highest score.
            int orderNumber = 1;
            PopulateLeaderboard(orderNumber);
        }
        else
        {
            HandleSendToAllButton();
        }
    }

    private void OnDisable()
    {
        if (Cells != null)
        {
                // Cells were created under cellContent by PopulateLeaderboard and are not reused.
                Cells.ForEach(c => Destroy(c));
        }

        cellContent.sizeDelta = _initialCellContentSize;
    }

    /// <summary>
    /// Re-enables every cell's gift button and the send-to-all button; used after a failed batch
    /// send.
    /// </summary>
    public void EnableAllSendButtons()
    {
            for (int i = startingCellIndex; i < Cells.Count; i++)
            {
                CellData cell = Cells[i].GetComponent<CellData>();
                cell.sendGiftButton.interactable = true;
            }

            sendGiftsButton.interactable = true;
    }

    /// <summary>
    /// Cells without a CellData component are skipped.
    /// </summary>
    public void DisableAllSendButtons()
    {
        for (int i = startingCellIndex; i < Cells.Count; i++)
        {
            CellData cell = Cells[i].GetComponent<CellData>();

            if (cell != null)
            {
                cell.sendGiftButton.interactable = false;
            }
        }

        sendGiftsButton.interactable = false;
    }

    public void ShowSendGiftsButton()
    {
        sendGiftsButton.gameObject.SetActive(true);
        sendGiftsButton.interactable = true;
    }

    public void HideSendGiftsButton()
    {
        sendGiftsButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes itself first so it runs once per connect, then reruns OnEnable to rebuild with the
    /// newly loaded scores.
    /// </summary>
    private void UpdateLeaderboard()
    {
        DynamoDBWrapper.FriendsScoresLoaded.RemoveListener(UpdateLeaderboard);
        OnEnable();
    }

    /// <summary>
    /// Works in three passes. It collects users whose score map has a non-null entry for Level,
    /// merges in the locally stored score for this user, and then parses the collected scores into
    /// LevelScores. The collected maps are the same dictionary objects as in Scores, so a higher
    /// local score written in the middle pass is what the parse pass reads.
    /// </summary>
    public void GetScoresForLevel()
    {
        Debug.Log("LEADERBOARDS GETTING SCORES FOR THE LEVEL...");
        Dictionary<string, Dictionary<string, string>> friendsWithScoresForLevel = new Dictionary<string, Dictionary<string, string>>();

        Debug.Log("Scores Count: " + DynamoDBWrapper.Scores.Count);
        foreach (string key in DynamoDBWrapper.Scores.Keys) // All the users in the Scores
        {
            Dictionary<string, string> scores;
            if (DynamoDBWrapper.Scores.TryGetValue(key, out scores))
            {
				bool scoresContainKey = DynamoDBWrapper.Scores[key].Keys.Contains(Level);
				if (scoresContainKey)
                {
					bool userScoreIsNotEmpty = DynamoDBWrapper.Scores[key][Level] != null;

					if (scoresContainKey && userScoreIsNotEmpty)
					{
						Dictionary<string, string> levelScores = DynamoDBWrapper.Scores[key];
						friendsWithScoresForLevel.Add(key, levelScores);
					}
				}
            }
        }

        // A value above -1 means a local score exists. It replaces the stored one when the stored
        // entry is missing or lower: stored "120" and local 150 gives "150".
        int currentScore = CognitoWrapper.GetLevelScore(int.Parse(Level));

        if (currentScore > -1)
        {
            if (!DynamoDBWrapper.Scores[ThisUserFacebookID].Keys.Contains(Level) || int.Parse(DynamoDBWrapper.Scores[ThisUserFacebookID][Level]) < currentScore)
            {
                DynamoDBWrapper.Scores[ThisUserFacebookID].AddOrUpdate(Level, currentScore.ToString());
            }
        }

        foreach (var userLevelScore in friendsWithScoresForLevel.Keys)
        {
            var fl = friendsWithScoresForLevel[userLevelScore];
            var score = fl[Level];

            LevelScores.Add(userLevelScore, int.Parse(score));
        }

        if (LevelScores.Count > 0)
        {
            // Creating a list from this dictionary, and sorting descending by values and setting modified dictionary from the sorted list
            var templist = LevelScores.ToList();
            // Negating CompareTo sorts descending: 80, 200, 120 becomes 200, 120, 80.
            templist.Sort((p1, p2) => (-1) * p1.Value.CompareTo(p2.Value));
            LevelScores = templist.ToDictionary(p => p.Key, p => p.Value);
        }
    }

    /// <summary>
    /// The button starts hidden and is shown only if gifting is possible and at least one other
    /// user has a score entry for Level.
    /// </summary>
    public void HandleSendToAllButton()
    {
        HideSendGiftsButton();

        if (!Gifts.IsSendingToAnyonePossible)
        {
            return;
        }

        foreach (string facebookId in DynamoDBWrapper.Scores.Keys)
        {
            if (facebookId != AmazonManager.FacebookManager.ThisUser.ID && DynamoDBWrapper.Scores[facebookId].Keys.Contains(Level))
            {
                ShowSendGiftsButton();
                break;
            }
        }
    }

    /// <summary>
    /// Creates one cell per LevelScores entry in its order, incrementing the rank each time. Any ID
    /// not found among Friends is filled in as this user.
    /// </summary>
    private void PopulateLeaderboard(int orderNumber)
    {
        foreach (string facebookUserID in LevelScores.Keys)
        {
            GameObject newCell = Instantiate(cellPrefab);
            CellData cell = newCell.GetComponent<CellData>();
            // Passing false keeps the prefab's local layout instead of its world position.
            newCell.transform.SetParent(cellContent, false);

            FacebookUser friend = AmazonManager.FacebookManager.Friends.Where(f => f.ID == facebookUserID).FirstOrDefault();

            if (friend != null)
            {
                cell.image.sprite = AmazonManager.FacebookManager.Friends.Where(f => f.ID == facebookUserID).Select(f => f.ProfilePicture).FirstOrDefault() as Sprite;
                cell.number.text = orderNumber.ToString();
                cell.friendName.text = AmazonManager.FacebookManager.Friends.Where(f => f.ID == facebookUserID).Select(f => f.FirstName).FirstOrDefault();
                cell.score.text = LevelScores[facebookUserID].ToString();
                cell.FacebookID = friend.ID;
            }
            else
            {
                cell.image.sprite = AmazonManager.FacebookManager.ThisUser.ProfilePicture;
                cell.number.text = orderNumber.ToString();
                cell.friendName.text = AmazonManager.FacebookManager.ThisUser.FirstName;
                cell.score.text = LevelScores[facebookUserID].ToString();
                cell.FacebookID = AmazonManager.FacebookManager.ThisUser.ID;
            }
            
            orderNumber++;
            Cells.Add(newCell);
        }
    }

    /// <summary>
    /// When logged out, temporarilyUnavailable keeps whatever state it already had.
    /// </summary>
    private void HandleVisibility()
    {
        if (AmazonManager.FacebookManager.IsLoggedIn)
        {
            leaderboard.SetActive(true);
            connectToFacebook.SetActive(false);
			temporarilyUnavailable.SetActive(!AmazonManager.Instance.dynamoDB);
        }
        else
        {
            leaderboard.SetActive(false);
            connectToFacebook.SetActive(true);
        }
    }
        
    /// <summary>
    /// Plays the scene's button sound, locks all send buttons, then starts a batch insert of
    /// randomly generated gifts for the friend list.
    /// </summary>
    public void SendGiftsToAllFriends()
    {
        string currentScene = SceneLoader.CurrentScene;

        if (Strings.IsMapScene(currentScene))
        {
            MapAudio.Instance.PlayBigButton();
        }
        else if (currentScene.Equals("Game"))
        {
            GameAudio.Instance.PlayBigButton();
        }

        DisableAllSendButtons();

        // Subscribed before the insert starts so the completion event cannot be missed.
        CommonModelObject.BatchDataInsertComplete.AddListener(OnBatchDataInsertComplete);

        GiftsToSend = Gifts.GenerateRandomGifts(AmazonManager.FacebookManager.Friends);

        TGifts.BatchInsertData(GiftsToSend, DataInsertPurpose.SendGift);
    }

    /// <summary>
    /// Unsubscribes first, so each send handles exactly one completion, even for other purposes. On
    /// success, each recipient is recorded and each cell sets its own button state; on failure, the
    /// buttons are re-enabled.
    /// </summary>
    private void OnBatchDataInsertComplete(DataInsertPurpose purpose, ActionResult result)
    {
        CommonModelObject.BatchDataInsertComplete.RemoveListener(OnBatchDataInsertComplete);

        if (purpose == DataInsertPurpose.SendGift)
        {
            switch (result)
            {
                case ActionResult.Success:
                    GiftsToSend.ForEach(g => { Gifts.RecordSending(g.RecipientFacebookID); });
                    HandleIndividualSendingButtons();

                    Debug.Log("Gifts sent successfully.");

                    break;
                case ActionResult.Failure:
                    Debug.Log("Gifts sending failed");
                    EnableAllSendButtons();
                    break;
            }
        }
    }

    /// <summary>
    /// Static and never reassigned in this class, so the button loops start at the first cell.
    /// </summary>
    private static int startingCellIndex = 0;

    private void HandleIndividualSendingButtons()
    {
        for (int i = startingCellIndex; i < Cells.Count; i++)
        {
            CellData cell = Cells[i].GetComponent<CellData>();
            cell.HandleSendingButton();
        }
    }

    /// <summary>
    /// The listener is added before login so the leaderboard rebuilds when friend scores load. The
    /// prompt is hidden and a loading indicator is shown while the connection is checked.
    /// </summary>
    public void ConnectToFacebook()
    {
        DynamoDBWrapper.FriendsScoresLoaded.AddListener(UpdateLeaderboard);
        PlaySmallButton(_currentScene);

        connectToFacebook.SetActive(false);

        if (Strings.IsMapScene(_currentScene))
        {
            MapReferences.Instance.loading.SetActive(true);
        }
        else if (_currentScene.Equals("Game"))
        {
            GameReferences.Instance.loading.SetActive(true);
        }

        StartCoroutine(ConnectToFBCoroutine());
    }

    IEnumerator ConnectToFBCoroutine()
    {
        // Waits for the connectivity check to finish before HasInternet is read.
        yield return InternetChecker.CheckInternet();

        if (InternetChecker.HasInternet)
        {
            AmazonManager.FacebookManager.HandleLogIn();
        }
        else
        {
            // Without internet, the pending rebuild is cancelled and loading is swapped for a
            // no-internet panel. HandleVisibility then shows the connect prompt again, because the
            // user is still logged out.
            DynamoDBWrapper.FriendsScoresLoaded.RemoveListener(UpdateLeaderboard);

            if (_currentScene.Equals("Map"))
            {
                MapReferences.Instance.loading.SetActive(false);
                MapReferences.Instance.noInternet.SetActive(true);
            }
            else if (_currentScene.Equals("Game"))
            {
                GameReferences.Instance.loading.SetActive(false);
                GameReferences.Instance.noInternet.SetActive(true);
            }

            HandleVisibility();
        }
    }

	private void PlaySmallButton(string currentScene)
	{
		if (Strings.IsMapScene(currentScene))
		{
			MapAudio.Instance.PlaySmallButton();
		}
		else if (currentScene.Equals("Game"))
		{
			GameAudio.Instance.PlaySmallButton();
		}
	}
}
