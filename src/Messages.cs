/*
 * Builds and runs a gift inbox panel. On enable it creates one cell per entry in
 * DynamoDBWrapper.PendingGifts and shows, hides or locks a claim-all button. Claiming one gift
 * marks it Claimed, saves it through InsertData and waits for
 * CommonModelObject.DataInsertComplete. Claiming all marks gifts and batch-saves the pending list,
 * then waits for BatchDataInsertComplete. Each completion handler unsubscribes itself, applies
 * rewards to Energy, GoldBars, Hints or TimeStop, drops claimed gifts from the shared pending
 * list, refreshes the map notification icon and rebuilds the cells, and claim buttons stay
 * disabled while a save is in flight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using UnityEngine.Events;

public class Messages : MonoBehaviour
{
    #region Public Fields
    public Button claimAllButton;
    public GameObject giftCellPrefab;
    public RectTransform giftCellContent;
    #endregion

    #region Get, Set
    internal UnityEvent GiftClaimed { get; set; }
    /// <summary>
    /// Holds every instantiated gift cell so they can be destroyed together and have their claim
    /// buttons toggled; it is created in Awake, which Unity runs before OnEnable, so OnEnable and
    /// OnDisable can use it.
    /// </summary>
    internal List<GameObject> Cells { get; set; }
    #endregion



    #region Unity Methods

    void Awake()
    {
        // Init the singleton
        if (Instance == null) { Instance = this; }

        // Init local variables
        GiftClaimed = new UnityEvent();
        Cells = new List<GameObject>();



    }

    void OnEnable()
    {
        // Cells are only built when something is pending; an empty list hides the claim-all
        // button.
        if (DynamoDBWrapper.PendingGifts.Count > 0)
        {
            FillGiftsPanel();
            claimAllButton.gameObject.SetActive(true);
        }
        else
        {
            claimAllButton.gameObject.SetActive(false);
        }

        // Runs in both branches so the button's interactability reflects current energy as well as
        // the pending list.
        HandleClaimAllButton();

        AnalyticsManager.SendPopupOpened(Popup.Messages);
    }

    void OnDisable()
    {
        // Remove all cells
        if (Cells.Count > 0)
        {
            // Destroying cells on disable makes each reopen rebuild the panel from the current
            // pending list.
            Cells.ForEach(go => Destroy(go));
            Cells.Clear();
        }

    }



    #endregion

    public static Messages Instance { get; set; }

    public void ClaimSingleGift(TGifts gift)
    {
        // The listener is added before InsertData so the completion is not missed;
        // OnSingleGiftClaimed removes it again, so one subscription serves exactly one claim.
        CommonModelObject.DataInsertComplete.AddListener(OnSingleGiftClaimed);
        // Kept because the completion callback receives only purpose and result, not the gift.
        ClaimedGift = gift;
        DisableAllClaimButtons();
        // Status is set before the save so the record is written as Claimed.
        gift.GiftStatus = GiftStatus.Claimed.ToString();
        gift.InsertData(DataInsertPurpose.ClaimGift);
    }

    

    private void DisableAllClaimButtons()
    {
        foreach (var cell in Cells)
        {
            GiftCellData gift = cell.GetComponent<GiftCellData>();
            gift.claimButton.interactable = false;
        }

        claimAllButton.interactable = false;
    }

    void EnableAllClaimButtons()
    {
        foreach (var cell in Cells)
        {
            GiftCellData gift =cell.GetComponent<GiftCellData>();
            gift.claimButton.interactable = true;
        }

        claimAllButton.interactable = true;
    }

    /// <summary>
    /// On success the existing cells are torn down, the reward applied, the gift removed from the
    /// pending list and the panel rebuilt from what remains; on failure the panel is left as is and
    /// only the buttons are re-enabled.
    /// </summary>
    private void OnSingleGiftClaimed(DataInsertPurpose purpose, ActionResult result)
    {
        CommonModelObject.DataInsertComplete.RemoveListener(OnSingleGiftClaimed);

        switch (result)
        {
            case ActionResult.Success:
                // Cells must be destroyed before FillGiftsPanel, which only appends, or the
                // rebuilt panel would show every gift twice.
                Cells.ForEach(c => Destroy(c));
                Cells.Clear();
                HandleGiftClaiming(ClaimedGift);
                DynamoDBWrapper.PendingGifts.Remove(ClaimedGift);
                MapUIManager.Instance.SetNotificationIcon();
                FillGiftsPanel();
                break;
            case ActionResult.Failure:

                break;
            default:
                break;
        }

        EnableAllClaimButtons();
    }


    public void ClaimAllGifts()
    {
       // Subscribed before the batch call; OnBatchDataInsert removes it when the batch completes.
       CommonModelObject.BatchDataInsertComplete.AddListener(OnBatchDataInsert);

        DisableAllClaimButtons();

        // Limits a claim-all to one refill gift, since one refill already sets energy to 5.
        // Example: energy 2 with three refill gifts marks only the first Claimed, and the other
        // two stay Pending.
        var alreadyClaimedRefill = false;

        DynamoDBWrapper.PendingGifts.ForEach(g =>
        {
            if (g.Type == GiftType.Refill.ToString())
            {

                // At energy 5 or more no refill is marked, so refills stay in the inbox for later.
                if (Energy.Current < 5 && !alreadyClaimedRefill)
                {
                    g.GiftStatus = GiftStatus.Claimed.ToString();
                    alreadyClaimedRefill = true;
                }
            }
            else 
            {
                g.GiftStatus = GiftStatus.Claimed.ToString();
            }

        });



        // The whole pending list is passed, including gifts left Pending; only those marked
        // Claimed are rewarded and removed when the batch completes.
        TGifts.BatchInsertData(DynamoDBWrapper.PendingGifts, DataInsertPurpose.ClaimGift);
    }



    void HandleClaimAllButton()
    {
          // Only gifts still Pending count, so a refill already marked Claimed does not affect the
          // check.
          List<TGifts> gifts = DynamoDBWrapper.PendingGifts.Where(g => g.GiftStatus == GiftStatus.Pending.ToString()).ToList();
     
        // The Count guard is needed because All returns true for an empty sequence.
        var onlyRefills = gifts.Count > 0 && gifts.All(g => g.Type == GiftType.Refill.ToString());
        // If there are pending gifts
        if (DynamoDBWrapper.PendingGifts.Count > 0)
        {
        

            // If the pending gifts are only refills and the energy is full
            if (onlyRefills && Energy.Current >= 5)
            {
                // Make claim all button un Ineractable
                claimAllButton.interactable = false;
                return;
            }
        }
        // No gifts to claim, so Hide button
        else if (DynamoDBWrapper.PendingGifts.Count == 0)
        {
            claimAllButton.gameObject.SetActive(false);
            return;
        }


        // Reached when any non-refill gift is pending or energy is below 5. Example: energy 3 with
        // only refills leaves the button usable.
        claimAllButton.interactable = true;
    }


    TGifts ClaimedGift { get; set; }
    GameObject ClaimedGiftCell { get; set; }

        /// <summary>
        /// Only ClaimGift is handled; other purposes just unsubscribe. On failure only the buttons
        /// are re-enabled, and the list and cells stay as they were.
        /// </summary>
        private void OnBatchDataInsert(DataInsertPurpose purpose, ActionResult result)
    {
CommonModelObject.BatchDataInsertComplete.RemoveListener(OnBatchDataInsert);
        switch (purpose)
        {

            case DataInsertPurpose.ClaimGift:
                if (result == ActionResult.Failure)
                {
                    EnableAllClaimButtons();
                    break;
                }

                // Rewards are applied before RemoveAll, so each gift marked in ClaimAllGifts is
                // handled exactly once.
                DynamoDBWrapper.PendingGifts.ForEach(g =>
                {
                    if(g.GiftStatus == GiftStatus.Claimed.ToString())
                        HandleGiftClaiming(g);
                });

                Cells.ForEach(c => Destroy(c));
                Cells.Clear();

                DynamoDBWrapper.PendingGifts.RemoveAll(g => g.GiftStatus == GiftStatus.Claimed.ToString());
                MapUIManager.Instance.SetNotificationIcon();
                FillGiftsPanel();
                // This runs after FillGiftsPanel, so the button stays hidden even when Pending
                // refills remain, until the panel is next enabled.
                claimAllButton.gameObject.SetActive(false);
                break;

        }
    }



    /// <summary>
    /// Matches gift.Type against enum names, and unlisted types give nothing. A refill only acts
    /// below 5 energy, so a refill claimed at full energy gives nothing. Amount is a string parsed
    /// with int.Parse, which throws on non-numeric text. Example: a GoldBars gift with Amount "10"
    /// at 40 bars leaves 50.
    /// </summary>
    void HandleGiftClaiming(TGifts gift)
    {

        // If refill gift
        if (gift.Type.Equals(GiftType.Refill.ToString()))
        {
            if (Energy.Current < 5)
            {
       
                Energy.Current = 5;
                AnalyticsManager.SendEnergyRefilled(RefillType.Gift);
            }
        }
        // If goldBars gift
        else if (gift.Type.Equals(GiftType.GoldBars.ToString()))
        {
            GoldBars.Current += int.Parse(gift.Amount);
        }
        // If hints gift
        else if (gift.Type.Equals(GiftType.Hints.ToString()))
        {
            Hints.Current += int.Parse(gift.Amount);
        }
        // If timeStops gift
        else if (gift.Type.Equals(GiftType.TimeStops.ToString()))
        {
            TimeStop.Current += int.Parse(gift.Amount);
        }
    }

    /// <summary>
    /// Appends cells without clearing, so callers destroy existing cells first. Amount 1 becomes
    /// "a" with a singular name, and amounts above 1 keep the number with a plural name. Zero or
    /// negative keeps the raw type and number. Example: Hints "1" gives "sent you a Hint" and "3"
    /// gives "sent you 3 Hints".
    /// </summary>
    void FillGiftsPanel()
    {
        DynamoDBWrapper.PendingGifts.ForEach(g =>
        {
            // Instantiate the cell
            var cell = Instantiate(giftCellPrefab);
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the content.
            cell.transform.SetParent(giftCellContent, false);

            var giftData = cell.GetComponent<GiftCellData>();

            var giftName = g.Type;
            var amount = g.Amount;

            Debug.Log("Gift Type: " + g.Type);
            Debug.Log("Gift Amount: " + g.Amount);

            // Singluar
            if (int.Parse(g.Amount) == 1)
            {
                amount = "a";

                // Change gift name for singular
                if (giftName == GiftType.Refill.ToString())
                {
                    giftName = "Refill";
                }
                else if (giftName == GiftType.GoldBars.ToString())
                {
                    giftName = "Gold Bar";
                }
                else if (giftName == GiftType.Hints.ToString())
                {
                    giftName = "Hint";
                }
                else if (giftName == GiftType.TimeStops.ToString())
                {
                    giftName = "Time Stop";
                }
                
            }
            // Plural
            else if (int.Parse(g.Amount) > 1)
            {
                // Change gift name for plural
                if (giftName == GiftType.Refill.ToString())
                {
                    giftName = "Refills";
                }
                else if (giftName == GiftType.GoldBars.ToString())
                {
                    giftName = "Gold Bars";
                }
                else if (giftName == GiftType.Hints.ToString())
                {
                    giftName = "Hints";
                }
                else if (giftName == GiftType.TimeStops.ToString())
                {
                    giftName = "Time Stops";
                }
            }

            // Looks up the sender among the loaded Facebook friends for the first name and profile
            // picture.
            FacebookUser friend = GetFacebookFriend(g.SenderFacebookID);

            giftData.giftText.text = string.Format("{0} sent you {1} {2}", friend.FirstName, amount, giftName);
            giftData.friendImagePlaceholder.sprite = friend.ProfilePicture;

            // Links the cell to its gift record and picks the icon from the raw type, not the
            // display name.
            giftData.ThisGift = g;
            giftData.SetGiftImage(g.Type);




            // Add the cell to the list
            Cells.Add(cell);

        });

        // Re-evaluated after every rebuild so the claim-all button matches the remaining gifts.
        HandleClaimAllButton();
    }

    string GetFBFriendName(string facebookID)
    {
        return AmazonManager.FacebookManager.Friends.First(f => f.ID == facebookID).FirstName;
    }

    FacebookUser GetFacebookFriend(string facebookID) 
    {
        return AmazonManager.FacebookManager.Friends.Find(f => f.ID == facebookID);
    }

}
