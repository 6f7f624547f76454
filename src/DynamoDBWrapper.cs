/*
 * Holds the static state shared with DynamoDBManager: the two table names, the loaded Table
 * objects, a load counter, the latest converted scan results for each table, and data derived from
 * them. GetPendingGifts and GetUsersFriendScores each check login, friends and table readiness,
 * subscribe a one-shot handler to the manager's scan-complete event, build a filter with
 * FilterBuilder and start a scan. The handler unsubscribes, turns the results into PendingGifts or
 * Scores, and raises GiftsLoaded or FriendsScoresLoaded. The manager calls SetTable and
 * InvokeTableLoadedEvent as each table loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Runtime;
using Newtonsoft.Json;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.CognitoIdentity.Model;
using System;
using UnityEngine.Events;
using System.Linq;

public class DynamoDBWrapper
{
    #region Properties

    public const string USERS_TABLE = "DiggyLoot_Users";

    public const string GIFTS_TABLE = "DiggyLoot_Gifts";

    public static TableLoadedEvent UsersTableLoaded { get; set; }

    public static TableLoadedEvent GiftsTableLoaded { get; set; }

    public static UnityEvent LoadingComplete { get; set; }

    public static UnityEvent GiftsLoaded { get; set; }

    public static UnityEvent FriendsScoresLoaded { get; set; }

    /// <summary>
    /// DynamoDBManager increments this once for each successful table load and compares it with
    /// Tables.Count.
    /// </summary>
    public static int TablesLoaded { get; set; }

    public static Table UsersTable { get; set; }

    public static Table GiftsTable { get; set; }

    /// <summary>
    /// The keys decide which tables get loaded. The values start null and are filled in by
    /// SetTable.
    /// </summary>
    public static Dictionary<string, Table> Tables { get; set; }

    public static List<CommonModelObject> UserTableScanResult { get; set; }

    public static List<CommonModelObject> GiftsTableScanResult { get; set; }

    public static Dictionary<string, Dictionary<string, string>> Scores { get; set; }

    public static bool FriendsScoresExist
    {
        get
        {
            return Scores.Count > 0 ? true : false;
        }
    }

    public static List<TGifts> PendingGifts { get; set; }
    #endregion

    #region Private Properties

    private static TUsers ThisUser { get; set; }
    #endregion

    static DynamoDBWrapper()
    {
        UsersTableLoaded = new TableLoadedEvent();
        GiftsTableLoaded = new TableLoadedEvent();
        FriendsScoresLoaded = new UnityEvent();
        GiftsLoaded = new UnityEvent();
        LoadingComplete = new UnityEvent();
        TablesLoaded = 0;
        // UsersTable and GiftsTable are still null at this point, so both entries start null.
        // Tables.Count is already 2, which is the target for the load counter.
        Tables = new Dictionary<string, Table> { { USERS_TABLE, UsersTable }, { GIFTS_TABLE, GiftsTable } };
        Scores = new Dictionary<string, Dictionary<string, string>>();
        PendingGifts = new List<TGifts>();
    }

    public static void SetTable(string tableName, Table table)
    {
        Tables[tableName] = table;
    }

    /// <summary>
    /// Any name other than the gifts table is routed to UsersTableLoaded.
    /// </summary>
    public static void InvokeTableLoadedEvent(string tableName, Table table)
    {
        if (tableName == GIFTS_TABLE)
            GiftsTableLoaded.Invoke(tableName, table);
        else
            UsersTableLoaded.Invoke(tableName, table);
    }

    public static void GetPendingGifts()
    {
        // Skipped while PendingGifts already holds gifts, so a new scan runs only once the list is
        // empty. Without a login, friends or loaded tables, nothing is started and GiftsLoaded is
        // not raised.
        if(PendingGifts.Count == 0 && AmazonManager.FacebookManager.IsLoggedIn
            && AmazonManager.FacebookManager.HasFriends && AmazonManager.DynamoDBManager.AreTablesLoaded.Value)
        {
            AmazonManager.DynamoDBManager.GiftsScanComplete.AddListener(HandleGiftsScanResult);
            TGifts obj = new TGifts();

            // Two conditions: the status equals Pending's name and the recipient equals the
            // logged-in user's ID. FilterBuilder.Create returns the expression and fills dict with
            // its attribute values.
            var filter1 = new FilterBuilder("GiftStatus", FilterBuilder.PropertyType.String,
                FilterBuilder.ComparisonType.Equals, new List<string>() { GiftStatus.Pending.ToString() });

            var filter2 = new FilterBuilder("RecipientFacebookID", FilterBuilder.PropertyType.String,
                FilterBuilder.ComparisonType.Equals, new List<string>() { AmazonManager.FacebookManager.ThisUser.ID });

            Dictionary<string, AttributeValue> dict;
            var filterExpression = FilterBuilder.Create(new List<FilterBuilder>() { filter1, filter2 }, out dict);
            AmazonManager.DynamoDBManager.ScanTable(GIFTS_TABLE, filterExpression, dict);
        }
    }

    private static void HandleGiftsScanResult()
    {
        AmazonManager.DynamoDBManager.GiftsScanComplete.RemoveListener(HandleGiftsScanResult);
        FillPendingGifts();
    }

    /// <summary>
    /// Replaces the list contents with the scan result. Each cast holds because the manager builds
    /// TGifts for the gifts table. An empty scan still raises GiftsLoaded, with an empty list.
    /// </summary>
    private static void FillPendingGifts()
    {
        if (PendingGifts.Count > 0)
        {
            PendingGifts.Clear();
        }

        foreach (var gift in GiftsTableScanResult)
        {
            TGifts v = (TGifts)gift;
            PendingGifts.Add(v);
        }

        GiftsLoaded.Invoke();
    }

    public static void GetUsersFriendScores()
    {
        if (AmazonManager.FacebookManager.IsLoggedIn
            && AmazonManager.FacebookManager.HasFriends && AmazonManager.DynamoDBManager.AreTablesLoaded.Value)
        {
            AmazonManager.DynamoDBManager.UsersScanComplete.AddListener(FillFriendsScores);

            // The scan covers every friend's ID plus the user's own, in a single In condition.
            var idList = AmazonManager.FacebookManager.Friends.Select(f => f.ID).ToList();
            idList.Add(AmazonManager.FacebookManager.ThisUser.ID);

            Dictionary<string, AttributeValue> dict;
            var filter1 = new FilterBuilder("FacebookID", FilterBuilder.PropertyType.String,
                FilterBuilder.ComparisonType.In, idList);
            var filterString = FilterBuilder.Create(new List<FilterBuilder>() { filter1 }, out dict);

            AmazonManager.DynamoDBManager.ScanTable(USERS_TABLE, filterString, dict);
        }
        else
        {
            // Raised immediately so that callers waiting on scores can continue even when no scan
            // can run.
            FriendsScoresLoaded.Invoke();
        }
    }

    private static void FillFriendsScores()
    {
        AmazonManager.DynamoDBManager.UsersScanComplete.RemoveListener(FillFriendsScores);

        // With no rows, Scores is left unchanged, but FriendsScoresLoaded still fires.
        if (UserTableScanResult.Count > 0)
        {
            // The result will be only for the requested friends at this point.
            foreach (var user in UserTableScanResult)
            {
                TUsers u = (TUsers)user;
                Dictionary<string, string> friendLevelScores = new Dictionary<string, string>();
                foreach (var levelName in u.LevelScores.Keys)
                {
                    // Keeps the part before the first underscore: a stored value of "1200_3"
                    // becomes "1200", and a value without an underscore is kept whole.
                    friendLevelScores.Add(levelName, u.LevelScores[levelName].Split('_')[0]);
                }

                // Entries are keyed by FacebookID. Scores is never cleared here, so users missing
                // from this scan keep whatever Scores already held.
                Scores.AddOrUpdate(u.FacebookID, friendLevelScores);
            }

            Scores.OrderBy(kvp => kvp.Key);
        }

        FriendsScoresLoaded.Invoke();
    }

    #region Events

    /// <summary>
    /// The event raised when DynamoDbWrapper has loaded a table from the remote database.
    /// </summary>
    public class TableLoadedEvent : UnityEvent<string, Table>
    {

    }

    #endregion
}
