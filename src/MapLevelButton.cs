/*
 * Drives one level button on the map: once Initialize receives the area and level, it picks the
 * button sprite, lock state and star count from the player's stored scores. It also shows a
 * friend's profile picture when some friend's furthest scored level is this one. It listens to the
 * friends-scores event from Awake until OnDestroy. It listens to the area-unlock event from
 * Initialize until the first unlock arrives or the object is destroyed. Initialize must run before
 * the other instance methods, because it fills the button, star and picture references they use.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapLevelButton : MonoBehaviour
{
    internal int level;
    public Image image;

    [Header("Stars")]
    public GameObject stars;
    GameObject Star1 { get; set; }
    GameObject Star2 { get; set; }
    GameObject Star3 { get; set; }

    [Header("Friends Image")]
    public Image picturePlaceholder;
    GameObject FriendImage { get; set; }
    Dictionary<string, string> FriendScores { get; set; }
    private Button _button;

    private bool wasTrophyCollected;
    private bool containsTrophy;

    internal Area.Type area;

    Sprite unlockedSprite;

    private void Awake()
    {
        DynamoDBWrapper.FriendsScoresLoaded.AddListener(HandleFriendPicture);
    }

    private void OnDestroy()
    {
        DynamoDBWrapper.FriendsScoresLoaded.RemoveListener(HandleFriendPicture);
        Area.Unlocked.RemoveListener(EnableButtonAfterUnlock);
    }

    internal void Initialize(Area.Type area, int level)
    {
        this.area = area;
        this.level = level;

        if (!area.IsSpecial()) transform.GetComponentInChildren<TextMeshProUGUI>(true).text = level.ToString();
        _button = GetComponent<Button>();

        // containsTrophy holds when this level is in the area's trophy list. The collected check
        // passes the level's 1-based position in that list, so the third trophy level asks for
        // trophy 3, and a level not in the list passes 0.
        containsTrophy = Area.Info.TrophyLevels[area].Contains(level);
        wasTrophyCollected = CognitoWrapper.WasTrophyCollected(area, Area.Info.TrophyLevels[area].ToList().IndexOf(level) + 1);

        Star1 = stars.transform.GetChild(0).gameObject;
        Star2 = stars.transform.GetChild(1).gameObject;
        Star3 = stars.transform.GetChild(2).gameObject;
        FriendImage = picturePlaceholder.transform.parent.gameObject;

        HandleButtonImageAndStars();
        HandleFriendPicture();

        _button.onClick.AddListener(OpenLevelDetails);
        Area.Unlocked.AddListener(EnableButtonAfterUnlock);
    }

    public bool IsInteractable
    {
        get { return _button.interactable; } 
        set { _button.interactable = value; }
    }

    public void OpenLevelDetails()
    {
        MapUIManager.Instance.OpenLevelDetails(level, level, area);
    }

    /// <summary>
    /// The sprite the button had before any locking is cached once, so ToggleButton can restore it
    /// later. A score of 0 or more counts as played: the button is enabled and shows stars.
    /// Otherwise it is enabled only when its area is unlocked or special and it is either the
    /// zone's first level or the previous level has a score. For example, level 5 with no score
    /// opens in an unlocked area if level 4 has one.
    /// </summary>
    void HandleButtonImageAndStars()
    {
        if (unlockedSprite == null)
        {
            unlockedSprite = image.sprite;
        }

        int b1StarCount = CognitoWrapper.GetLevelScore(level);
        if (b1StarCount >= 0)
        {
            ToggleButton(true);
            SetUpStars(Stars.GetForLevel(level));
        }
        else
        {
            ToggleButton((Area.WasUnlocked(area) || area.IsSpecial()) && (Zone.Active.FirstLevel == level || CognitoWrapper.GetLevelScore(level - 1) >= 0));
        }
    }

    /// <summary>
    /// Counts above 3 show all three stars; 0 or less shows none while still activating the star
    /// group.
    /// </summary>
    public void SetUpStars(int stars)
    {
        this.stars.SetActive(true);
        Star1.SetActive(stars > 0);
        Star2.SetActive(stars > 1);
        Star3.SetActive(stars > 2);
    }

    /// <summary>
    /// The listener removes itself on the first unlock event, whatever area it names. So only that
    /// first event can enable the button, and only when this level directly follows the area's
    /// required level.
    /// </summary>
    void EnableButtonAfterUnlock(Area.Type area)
    {
        Area.Unlocked.RemoveListener(EnableButtonAfterUnlock);
        if (level == Area.Info.RequiredLevel[area] + 1)
        {
            ToggleButton(true);
        }
    }

    /// <summary>
    /// Disabling picks a locked sprite: the trophy one first, then the regular or special one.
    /// Enabling shows the trophy sprite while its trophy is uncollected, and otherwise restores the
    /// cached sprite. Interactability always follows the argument.
    /// </summary>
    void ToggleButton(bool enable)
    {
        if (!enable)
        {
            image.sprite = containsTrophy ? MapReferences.Instance.buttonSprites.trophyLocked :
                                   !area.IsSpecial() ? MapReferences.Instance.buttonSprites.defaultLocked : MapReferences.Instance.buttonSprites.specialLocked;
        }
        else if (containsTrophy && !wasTrophyCollected)
        {
            image.sprite = MapReferences.Instance.buttonSprites.trophyUnlocked;
        }
        else if (unlockedSprite != null)
        {
            image.sprite = unlockedSprite;
        }

        IsInteractable = enable;
    }

    /// <summary>
    /// The score table is rebuilt on every call, so repeated loads don't pile up entries. The
    /// picture frame, the placeholder's parent, shows only once a sprite has been set.
    /// </summary>
    void HandleFriendPicture()
    {
        FriendScores = new Dictionary<string, string>();
        GetScoresAndSetPicture();


        if (picturePlaceholder.sprite != null)
        {
            picturePlaceholder.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            picturePlaceholder.transform.parent.gameObject.SetActive(false);
        }
    }

    void SetPicture(string level)
    {
        Sprite sprite = AmazonManager.FacebookManager.Friends.Where(f => f.ID == FriendScores.Keys.ElementAt(0)).Select(f => f.ProfilePicture).First();
        picturePlaceholder.sprite = sprite;
    }

    /// <summary>
    /// A friend is picked for this button when their highest numeric level key equals this level,
    /// and the current user is skipped. For example, a friend with scores under "3" and "7" appears
    /// only on button 7. Entries are then sorted descending by score string, and SetPicture uses
    /// the first entry's profile picture.
    /// </summary>
    void GetScoresAndSetPicture()
    {
        Dictionary<string, Dictionary<string, string>> friends = new Dictionary<string, Dictionary<string, string>>();

        foreach (var friend in DynamoDBWrapper.Scores.Keys)
        {
            if(DynamoDBWrapper.Scores[friend].Keys.Count > 0 && friend != AmazonManager.FacebookManager.ThisUser.ID)
            {
                List<int> levels = DynamoDBWrapper.Scores[friend].Select(kvp => int.Parse(kvp.Key)).ToList();
                if(levels.Max() == level)
                {
                    friends.Add(friend, DynamoDBWrapper.Scores[friend]);
                }
            }
        }

        foreach (var friend in friends.Keys)
        {
            string score =  friends[friend][level.ToString()];
            FriendScores.Add(friend, score);
        }

        if (FriendScores.Count > 0)
        {
            FriendScores = FriendScores.OrderByDescending(kvp => kvp.Value).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            SetPicture(level.ToString());
        }
    }

    private static List<int> _halloweenLevels = new List<int> { -30, -29, -28, -27, -26, -25, -24, -23, -22, -21 };

    /// <summary>
    /// Returns the 1-based position of index in the list, so -30 gives 1 and -21 gives 10; any
    /// value not in the list gives 0.
    /// </summary>
    public static int RemappedLevelTitle(int index)
    {
        return _halloweenLevels.IndexOf(index) + 1;
    }
}
