/*
 * A leaderboard row that lets the player send a gift to the friend it shows. SendGift plays a
 * sound for the current scene, disables every send button through FriendsLeaderboard, listens on
 * the shared DataInsertComplete event and starts the insert. OnDataInsertComplete then records a
 * successful send and turns the buttons back on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class CellData : MonoBehaviour
{
    public Image image;
    public Text number;
    public Text friendName;
    public Text score;
    public Button sendGiftButton;

	public string FacebookID { get; set; }
    private string _currentScene;

    private void Start()
    {
        _currentScene = SceneManager.GetActiveScene().name;

		// FacebookID must be assigned before Start runs; a null value throws here.
		if (FacebookID.Equals(AmazonManager.FacebookManager.ThisUser.ID))
			sendGiftButton.gameObject.SetActive(false);
		
		HandleSendingButton();
    }
    
    public void SendGift() // Should be connected to a button through the Inspector
    {
        if (Strings.IsMapScene(_currentScene))
            MapAudio.Instance.PlaySendGift();
        else if (_currentScene.Equals("Game"))
            GameAudio.Instance.PlaySendGift();

        FriendsLeaderboard.Instance.DisableAllSendButtons();
        // Subscribed before InsertData, so the completion is caught even if it fires during that
        // call.
        CommonModelObject.DataInsertComplete.AddListener(OnDataInsertComplete);
        
        TGifts gift = Gifts.GenerateRandomGift(FacebookID);
        gift.InsertData(DataInsertPurpose.SendGift);
    }


    #region Event handling    
    private void OnDataInsertComplete(DataInsertPurpose purpose, ActionResult result)
    {
        // Removed on the first gift-send completion. Completions for other purposes are ignored.
        if (purpose != DataInsertPurpose.SendGift)
            return;
        CommonModelObject.DataInsertComplete.RemoveListener(OnDataInsertComplete);

        if (purpose == DataInsertPurpose.SendGift)
        {
            if (result == ActionResult.Success) {
                Gifts.RecordSending(FacebookID);
                HandleSendingButton();
                FriendsLeaderboard.Instance.HandleSendToAllButton();
            }

            // Reached on failure as well, so a failed send does not leave the leaderboard's
            // buttons disabled.
            FriendsLeaderboard.Instance.EnableAllSendButtons();
        }        
    }
    #endregion
    
    public void HandleSendingButton()
	{
        // Shown only when Gifts still allows a send to this friend and the row is not the player's
        // own.
        if (Gifts.IsSendingPossible(FacebookID) && FacebookID != AmazonManager.FacebookManager.ThisUser.ID)
			sendGiftButton.gameObject.SetActive(true);
		else
			sendGiftButton.gameObject.SetActive(false);
    }
}
