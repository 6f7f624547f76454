/*
 * Represents one received gift in a list. It picks the gift's image from its type string, blocks
 * claiming an energy refill when energy is already 5 or more, and passes claims to
 * Messages.ClaimSingleGift. ThisGift must be assigned before Start runs, because Start reads its
 * Type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class GiftCellData : MonoBehaviour
{
    public TextMeshProUGUI giftText;

    public Button claimButton;
    public TextMeshProUGUI claimButtonText;

    public Image friendImagePlaceholder;
    public Image giftImagePlaceholder;

    [Header("Gift Sprites")]
    public Sprite hotChocolateMug;
    public Sprite hintImage;
    public Sprite timeStopImage;

    /// <summary>
    /// Keeps sprite references saved under the old field name.
    /// </summary>
    [FormerlySerializedAs("diamondImage")] 
    public Sprite goldBarImage;

    internal TGifts ThisGift { get; set; }

    private void Start()
    {
        // Nothing in this class re-enables the button, so it stays locked for this cell's
        // lifetime.
        if (ThisGift.Type.Equals(GiftType.Refill.ToString()) && Energy.Current >= 5)
        {
            claimButton.interactable = false;
            claimButtonText.text = "Already full";
        }
    }

    private void HandleHintClaimButton()
    {
    }

    public void ClaimGift()
    {
        Messages.Instance.ClaimSingleGift(ThisGift);
        MapAudio.Instance.PlayMapButton();
    }

    public void PlayButtonSound()
    {
        MapAudio.Instance.PlayMapButton();
    }
	
    /// <summary>
    /// Compares against GiftType names; any other type leaves the current sprite unchanged.
    /// </summary>
    public void SetGiftImage(string type)
    {
        if (type.Equals(GiftType.Refill.ToString()))
        {
            giftImagePlaceholder.sprite = hotChocolateMug;
        }
        else if (type.Equals(GiftType.GoldBars.ToString()))
        {
            giftImagePlaceholder.sprite = goldBarImage;
        }
        else if (type.Equals(GiftType.Hints.ToString()))
        {
            giftImagePlaceholder.sprite = hintImage;
        }
        else if (type.Equals(GiftType.TimeStops.ToString()))
        {
            giftImagePlaceholder.sprite = timeStopImage;
        }
    }
}
