/*
 * Maps a user record in a DynamoDB table: the hash key UserID, Facebook id, names, email and a map
 * from level key to score, all as strings. FillWithData builds the object from a raw attribute
 * map, and GetItem converts the other way for low-level requests.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;

[DynamoDBTable("DiggyLoot_Users")]
public class TUsers : CommonModelObject
{
	public const string USER_ID = "UserID";
	public const string FACEBOOK_ID = "FacebookID";
	public const string FIRST_NAME = "FirstName";
	public const string LAST_NAME = "LastName";
	public const string EMAIL = "EMail";
	public const string LEVEL_SCORES = "LevelScores";

	/// <summary>
	/// Both constructors start LevelScores empty, so scores can be added and GetItem can iterate
	/// it.
	/// </summary>
	public TUsers()
	{
		LevelScores = new Dictionary<string, string>();
	}

	public TUsers(string userID)
	{
		LevelScores = new Dictionary<string, string>();

		UserID = userID;
	}

	[DynamoDBHashKey]
	public string UserID { get; set; }

	[DynamoDBProperty]
	public string FacebookID { get; set; }

	[DynamoDBProperty]
	public string FirstName { get; set; }

	[DynamoDBProperty]
	public string LastName { get; set; }

	[DynamoDBProperty]
	public string EMail { get; set; }

	[DynamoDBProperty]
	public Dictionary<string, string> LevelScores { get; set; }

	public override void InsertData(DataInsertPurpose purpose)
	{
		Insert(this, purpose);
	}

	public override void FillWithData(Dictionary<string, AttributeValue> resultDictionary)
	{
		UserID = resultDictionary.ContainsKey(USER_ID) ? resultDictionary[USER_ID].S : null;
		FacebookID = resultDictionary.ContainsKey(FACEBOOK_ID) ? resultDictionary[FACEBOOK_ID].S : null;
		FirstName = resultDictionary.ContainsKey(FIRST_NAME) ? resultDictionary[FIRST_NAME].S : null;
		LastName = resultDictionary.ContainsKey(LAST_NAME) ? resultDictionary[LAST_NAME].S : null;
		EMail = resultDictionary.ContainsKey(EMAIL) ? resultDictionary[EMAIL].S : null;
		// Converts the map attribute entry by entry to its string values; when the attribute is
		// absent, LevelScores becomes null rather than empty.
		LevelScores = resultDictionary.ContainsKey(LEVEL_SCORES)
			? resultDictionary[LEVEL_SCORES].M.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.S)
			: null;
	}

	/// <summary>
	/// Builds an attribute map from UserID, FacebookID, the names and LevelScores; EMail is not
	/// written. LevelScores must be non-null here. Example: LevelScores {"3": "1200"} becomes M
	/// {"3": {S: "1200"}}.
	/// </summary>
	public Dictionary<string, AttributeValue> GetItem()
	{
		Dictionary<string, AttributeValue> item = new Dictionary<string, AttributeValue>();
		Dictionary<string, AttributeValue> levelScores = new Dictionary<string, AttributeValue>();

		foreach (string key in LevelScores.Keys)
		{
			levelScores.Add(key, new AttributeValue { S = LevelScores[key] });
		}

		item.Add(USER_ID, new AttributeValue { S = UserID });
		item.Add(FACEBOOK_ID, new AttributeValue { S = FacebookID });
		item.Add(FIRST_NAME, new AttributeValue { S = FirstName });
		item.Add(LAST_NAME, new AttributeValue { S = LastName });
		item.Add(LEVEL_SCORES, new AttributeValue { M = levelScores });

		return item;
	}
}
