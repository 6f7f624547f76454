/*
 * Maps a gift record in a DynamoDB table: the hash key GiftID plus type, amount, status and the
 * sender's and recipient's Facebook ids, all stored as strings. FillWithData reads a raw attribute
 * map, and the insert methods pass objects to the base class's insert routines.
 */
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using System.Collections.Generic;

[DynamoDBTable("DiggyLoot_Gifts")]
public class TGifts : CommonModelObject
{
	/// <summary>
	/// Attribute names used as keys in FillWithData; each matches its property name.
	/// </summary>
	public const string GIFT_ID = "GiftID";
	public const string GIFT_TYPE = "Type";
	public const string AMOUNT = "Amount";
	public const string GIFT_STATUS = "GiftStatus";
	public const string SENDER_FB_ID = "SenderFacebookID";
	public const string RECIPIENT_FB_ID = "RecipientFacebookID";

	[DynamoDBHashKey]
	public string GiftID { get; set; }

	[DynamoDBProperty]
	public string Type { get; set; }

	[DynamoDBProperty]
	public string Amount { get; set; }

	[DynamoDBProperty]
	public string GiftStatus { get; set; }

	[DynamoDBProperty]
	public string SenderFacebookID { get; set; }

	[DynamoDBProperty]
	public string RecipientFacebookID { get; set; }

	/// <summary>
	/// Reads each attribute's string value; a missing key leaves its property null instead of
	/// throwing. Example: an item with only GiftID and Amount "5" sets those two and leaves the
	/// other four null.
	/// </summary>
	public override void FillWithData(Dictionary<string, AttributeValue> resultDictionary)
	{
		GiftID = resultDictionary.ContainsKey(GIFT_ID) ? resultDictionary[GIFT_ID].S : null;
		Type = resultDictionary.ContainsKey(GIFT_TYPE) ? resultDictionary[GIFT_TYPE].S : null;
		Amount = resultDictionary.ContainsKey(AMOUNT) ? resultDictionary[AMOUNT].S : null;
		GiftStatus = resultDictionary.ContainsKey(GIFT_STATUS) ? resultDictionary[GIFT_STATUS].S : null;
		SenderFacebookID = resultDictionary.ContainsKey(SENDER_FB_ID) ? resultDictionary[SENDER_FB_ID].S : null;
		RecipientFacebookID = resultDictionary.ContainsKey(RECIPIENT_FB_ID) ? resultDictionary[RECIPIENT_FB_ID].S : null;
	}

	public override void InsertData(DataInsertPurpose purpose)
	{
		Insert(this, purpose);
	}

	/// <summary>
	/// Static because it inserts a whole list rather than one instance.
	/// </summary>
	public static void BatchInsertData(List<TGifts> data, DataInsertPurpose purpose)
	{
		BatchInsert(data, purpose);
	}
}
