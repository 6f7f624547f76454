/*
 * Offers a one-time gold bar reward for inviting friends through Facebook. InviteFriends opens the
 * invite dialog, and OnFriendsInvited receives the result. The first invite that finishes without
 * an error or a cancel adds REWARD gold bars and sets CognitoWrapper.AreFriendsInvited. That
 * stored flag blocks any further reward, and SetGoldBarImage uses it to hide the reward badge.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class InviteFriendsCell : MonoBehaviour
{
    const int REWARD = 50;

    [FormerlySerializedAs("diamondImage")]
    public GameObject goldBarImage;
    public Text rewardAmount;

    public List<GameObject> Cells { get; set; }

    private void Start()
    {
        SetGoldBarImage();
    }

    /// <summary>
    /// Opens the Facebook friend invite dialog
    /// </summary>
    public void InviteFriends()
    {
        AmazonManager.FacebookManager.InviteFriends(OnFriendsInvited);
    }

    /// <summary>
    /// Callback for when there is a result from the friend invite frame
    /// </summary>
    /// <param name="result">The result of the invite attempt</param>
    private void OnFriendsInvited(IAppInviteResult result)
    {
        if (result.Error == null)
        {
            if (!result.Cancelled)
            {
                Debug.Log("Invite Successful");

                // The stored flag makes only the first successful invite pay out; later invites
                // just log.
                if (!CognitoWrapper.AreFriendsInvited)
                {
                    GoldBars.Current += REWARD;
                    CognitoWrapper.AreFriendsInvited = true;
                    // The badge is refreshed right away so it disappears without reloading the
                    // cell.
                    SetGoldBarImage();
                }
            }
            else
            {
                Debug.Log("Invite Cancelled");
            }
        }
        else
        {
            Debug.Log("Invite Failed");
        }
    }

    public void PlayButtonSound()
    {
        // The click sound follows the active scene: map scenes use MapAudio and the scene named
        // "Game" uses GameAudio. In any other scene nothing plays.
        if (Strings.IsMapScene(SceneManager.GetActiveScene().name))
        {
            MapAudio.Instance.PlayCloseButton();
        }
        else if (SceneManager.GetActiveScene().name == "Game")
        {
            GameAudio.Instance.PlayCloseButton();
        }
    }

    private void SetGoldBarImage()
    {
        if (!CognitoWrapper.AreFriendsInvited)
        {
            goldBarImage.SetActive(true);
            rewardAmount.text = REWARD.ToString();
        }
        else
        {
            goldBarImage.SetActive(false);
        }
    }
}
