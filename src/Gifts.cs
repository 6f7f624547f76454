using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Makes gift records for friends. Each friend can be sent one gift a day; the day of the last
/// sending is kept per sender and friend in PlayerPrefs.
/// </summary>
public static class Gifts
{
    private const string PP_LAST_SENDING = "GiftLastSent_";

    private static string Today
    {
        get { return UnbiasedTime.Now.ToShortDateString(); }
    }

    /// <summary>
    /// A pending gift of a random type from this user. Gold bars come five at a time, the others
    /// one; a refill's amount is not used.
    /// </summary>
    public static TGifts GenerateRandomGift(string recipientFacebookId)
    {
        GiftType type = (GiftType)UnityEngine.Random.Range(0, Enum.GetValues(typeof(GiftType)).Length);

        return new TGifts
        {
            GiftID = Guid.NewGuid().ToString(),
            Type = type.ToString(),
            Amount = (type == GiftType.GoldBars ? 5 : 1).ToString(),
            GiftStatus = global::GiftStatus.Pending.ToString(),
            SenderFacebookID = AmazonManager.FacebookManager.ThisUser.ID,
            RecipientFacebookID = recipientFacebookId
        };
    }

    /// <summary>
    /// One gift for each friend who can be sent one now.
    /// </summary>
    public static List<TGifts> GenerateRandomGifts(List<FacebookUser> friends)
    {
        return friends.Where(f => IsSendingPossible(f.ID)).Select(f => GenerateRandomGift(f.ID)).ToList();
    }

    public static bool IsSendingPossible(string facebookId)
    {
        return PlayerPrefs.GetString(LastSendingKey(facebookId), string.Empty) != Today;
    }

    public static bool IsSendingToAnyonePossible
    {
        get { return AmazonManager.FacebookManager.Friends.Any(f => IsSendingPossible(f.ID)); }
    }

    public static void RecordSending(string facebookId)
    {
        PlayerPrefs.SetString(LastSendingKey(facebookId), Today);
    }

    private static string LastSendingKey(string facebookId)
    {
        return PP_LAST_SENDING + AmazonManager.FacebookManager.ThisUser.ID + "_" + facebookId;
    }
}
