/*
 * Wraps an AWS DynamoDB client for the game's two tables. On each login it loads every table named
 * in DynamoDBWrapper.Tables, counts successes in the wrapper's static counter, and raises
 * TablesLoaded once all of them are in. ScanTable resets a per-table buffer; OnScan then follows
 * LastEvaluatedKey page by page into that buffer, and CompleteScan turns the items into TUsers or
 * TGifts objects, stores them on DynamoDBWrapper and raises the matching completion event. Put and
 * update calls report through DynamoDBEvent with an ActionResult. Results arrive in SDK callbacks,
 * so callers subscribe to the events before starting an operation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Runtime;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.DynamoDBv2.DataModel;
using System;
using UnityEngine.Events;

public class DynamoDBManager
{
    #region Public properties

    public UnityEvent TablesLoaded { get; set; }

    public UnityEvent TableLoadingFailed { get; set; }

    public UnityEvent UsersScanComplete { get; set; }

    public UnityEvent GiftsScanComplete { get; set; }

    public DynamoDBEvent PutComplete { get; set; }

    public UnityEvent UserDataInserted { get; set; }

    public UnityEvent DataReady { get; set; }

    public DynamoDBEvent UpdateComplete { get; set; }

    /// <summary>
    /// Page buffer for each table name. ScanTable replaces it with a new list before each scan and
    /// CompleteScan empties it after conversion, so it holds items only between the first and last
    /// page of one scan.
    /// </summary>
    private Dictionary<string, List<Dictionary<string, AttributeValue>>> ScanResults { get; set; }

    public DynamoDBContext Context { get; set; }

    /// <summary>
    /// Set true only once the shared load counter reaches the table count. DynamoDBWrapper checks
    /// it before starting any scan.
    /// </summary>
    public ObservedValue<bool> AreTablesLoaded { get; set; }
    #endregion

    #region Private properties
    private AmazonDynamoDBClient Client { get; set; }
    #endregion

    /// <summary>
    /// The event objects are created before anything can fire them. Because of the login listener,
    /// tables load on each LoggedIn invocation. Every instance built here adds its own listener,
    /// including the one created on a NotAuthorized retry.
    /// </summary>
    public DynamoDBManager(CognitoAWSCredentials credentials, RegionEndpoint regionEndpoint)
    {
        TablesLoaded = new UnityEvent();
        TableLoadingFailed = new UnityEvent();
        UsersScanComplete = new UnityEvent();
        GiftsScanComplete = new UnityEvent();
        PutComplete = new DynamoDBEvent();
        UserDataInserted = new UnityEvent();
        DataReady = new UnityEvent();
        UpdateComplete = new DynamoDBEvent();
        AmazonManager.FacebookManager.LoggedIn.AddListener(LoadTables);

        Client = new AmazonDynamoDBClient(credentials, regionEndpoint);
        Context = new DynamoDBContext(Client);
        AreTablesLoaded = new ObservedValue<bool>(false);

        ScanResults = new Dictionary<string, List<Dictionary<string, AttributeValue>>>();
    }

    /// <summary>
    /// Loads one table's description asynchronously. SetTable removes the SetTable listener added
    /// here when the loaded event fires. On NotAuthorizedException the credentials are cleared, a
    /// fresh manager replaces AmazonManager.DynamoDBManager, and the load is retried once. A second
    /// failure, or any other error, raises both TableLoadingFailed and AmazonManager.LoadingFailed.
    /// </summary>
    private void LoadTable(string tableName)
    {
        if(tableName.Equals("DiggyLoot_Users"))
            DynamoDBWrapper.UsersTableLoaded.AddListener(SetTable);
        else if(tableName.Equals("DiggyLoot_Gifts"))
            DynamoDBWrapper.GiftsTableLoaded.AddListener(SetTable);

        Table.LoadTableAsync(Client, tableName, (AmazonDynamoDBResult<Table> result) =>
        {
            if (result.Exception != null)
            {
                if (result.Exception is Amazon.CognitoIdentity.Model.NotAuthorizedException)
                {
                    AmazonManager.Credentials.Clear();
                    AmazonManager.DynamoDBManager = new DynamoDBManager(AmazonManager.Credentials, AmazonManager.Endpoint);
                    Table.LoadTableAsync(Client, tableName, (AmazonDynamoDBResult<Table> secondResult) =>
                    {
                        if (secondResult.Exception != null)
                        {
                            TableLoadingFailed.Invoke();
                            AmazonManager.LoadingFailed.Invoke();
                            return;
                        }
                        else
                        {
                            // Same success handling as the first-attempt branch below.
                            DynamoDBWrapper.TablesLoaded++;
                            DynamoDBWrapper.InvokeTableLoadedEvent(tableName, secondResult.Result);

                            if (DynamoDBWrapper.TablesLoaded == DynamoDBWrapper.Tables.Count)
                            {
                                AreTablesLoaded.Value = true;
                                TablesLoaded.Invoke();
                            }
                        }
                    });
                }
                else
                {
                    TableLoadingFailed.Invoke();
                    AmazonManager.LoadingFailed.Invoke();
                }
            }
            else
            {
                // TablesLoaded is a static count shared by all managers. With the two entries in
                // Tables, the first success makes it 1 and the second makes it 2, which equals
                // Tables.Count and raises TablesLoaded.
                DynamoDBWrapper.TablesLoaded++;
                DynamoDBWrapper.InvokeTableLoadedEvent(tableName, result.Result);

                if (DynamoDBWrapper.TablesLoaded == DynamoDBWrapper.Tables.Count)
                {
                    AreTablesLoaded.Value = true;
                    TablesLoaded.Invoke();
                }
            }
        });
    }

    /// <summary>
    /// Listener for the wrapper's loaded events. It first unsubscribes itself from the event for
    /// that table, then stores the table in DynamoDBWrapper.Tables.
    /// </summary>
    private void SetTable(string tableName, Table table)
    {
        if (tableName.Equals("DiggyLoot_Users"))
            DynamoDBWrapper.UsersTableLoaded.RemoveListener(SetTable);
        else if (tableName.Equals("DiggyLoot_Gifts"))
            DynamoDBWrapper.GiftsTableLoaded.RemoveListener(SetTable);
        DynamoDBWrapper.SetTable(tableName, table);
    }

    /// <summary>
    /// Called by the LoggedIn event. It starts one independent async load per table key, so the
    /// order in which loads complete is not fixed.
    /// </summary>
    private void LoadTables()
    {
        foreach (var tableName in DynamoDBWrapper.Tables.Keys)
            LoadTable(tableName);
    }

    public void InsertBatchGiftData(List<TGifts> gifts, DataInsertPurpose purpose)
    {
        TGifts.BatchInsertData(gifts, purpose);
    }

    public void QueryTable(string tableName, string filterExpression = null, Dictionary<string, AttributeValue> expressionAttributeValues = null)
    {
        QueryRequest queryRequest = new QueryRequest
        {
            TableName = tableName,
            FilterExpression = filterExpression,
            ExpressionAttributeValues = expressionAttributeValues
        };

        Client.QueryAsync(queryRequest, (AmazonServiceResult<QueryRequest, QueryResponse> result) =>
        {
            OnQuery(result);
        });
    }

    /// <summary>
    /// Starts a scan that may span several pages. The filter string and its attribute values are
    /// passed unchanged and reused for every later page. Completion is signalled only through
    /// UsersScanComplete or GiftsScanComplete.
    /// </summary>
    public void ScanTable(string tableName, string filterExpression = null, Dictionary<string, AttributeValue> expressionAttributeValues = null)
    {
        // Makes sure an empty buffer for this table exists before the first page arrives, because
        // OnScan indexes ScanResults by table name without checking.
        if (!ScanResults.ContainsKey(tableName))
            ScanResults.Add(tableName, new List<Dictionary<string, AttributeValue>>());
        else
            ScanResults[tableName] = new List<Dictionary<string, AttributeValue>>();

        ScanRequest scanRequest = new ScanRequest
        {
            TableName = tableName,
            FilterExpression = filterExpression,
            ExpressionAttributeValues = expressionAttributeValues
        };

        Client.ScanAsync(scanRequest, (AmazonServiceResult<ScanRequest, ScanResponse> result) => { OnScan(result); });
    }

    private void OnQuery(AmazonServiceResult<QueryRequest, QueryResponse> result)
    {

    }

    /// <summary>
    /// Handles one page. A failed page ends the scan at once with no items, ignoring pages already
    /// buffered. A page that returns a LastEvaluatedKey issues the next request starting after that
    /// key with the same filter, and this continues until a page returns none.
    /// </summary>
    private void OnScan(AmazonServiceResult<ScanRequest, ScanResponse> result)
    {
        if(result.Exception != null)
        {
            Debug.Log("Error while scanning. " + result.Exception.Message);
            // The waiting caller still gets its table's completion, with no items.
            CompleteScan(result.Request.TableName, new List<Dictionary<string, AttributeValue>>());
        }
        else
        {
            var dictionaryList = ScanResults[result.Request.TableName];
            if (result.Response.Items.Count > 0)
            {
                foreach (var item in result.Response.Items)
                {
                    // List.Contains compares dictionaries by reference, so this skips only an item
                    // object already in the list, not an equal item from another page.
                    if(!dictionaryList.Contains(item))
                        dictionaryList.Add(item);
                }
            }

            if(result.Response.LastEvaluatedKey.Count > 0)
            {
                ScanRequest scanRequest = new ScanRequest
                {
                    TableName = result.Request.TableName,
                    FilterExpression = result.Request.FilterExpression,
                    ExpressionAttributeValues = result.Request.ExpressionAttributeValues,
                    ExclusiveStartKey = result.Response.LastEvaluatedKey
                };

                Client.ScanAsync(scanRequest, (AmazonServiceResult<ScanRequest, ScanResponse> recursiveResult) => { OnScan(recursiveResult); });
            }
            else
            {
                // Only the final page converts the accumulated items and raises the completion
                // event for that table.
                CompleteScan(result.Request.TableName, dictionaryList);
            }

        }
    }

    /// <summary>
    /// Other table names are accumulated but raise nothing.
    /// </summary>
    private void CompleteScan(string tableName, List<Dictionary<string, AttributeValue>> items)
    {
        if (tableName.Equals("DiggyLoot_Users"))
        {
            // The wrapper's result list is replaced, not appended to, before the event fires, so
            // listeners read the finished list.
            DynamoDBWrapper.UserTableScanResult = GetScanResult("DiggyLoot_Users", items);
            UsersScanComplete.Invoke();
        }
        else if (tableName.Equals("DiggyLoot_Gifts"))
        {
            DynamoDBWrapper.GiftsTableScanResult = GetScanResult("DiggyLoot_Gifts", items);
            GiftsScanComplete.Invoke();
        }
        // GetScanResult has already filled new model objects from each item, so clearing leaves
        // the stored results intact. When items is the ScanResults buffer, this empties that
        // buffer too.
        items.Clear();
    }

    /// <summary>
    /// Single-page variant. It converts only the items of this one response and raises the table's
    /// event without following LastEvaluatedKey.
    /// </summary>
    private void OnScanBackup(AmazonServiceResult<ScanRequest, ScanResponse> result)
    {
        if (result.Exception != null)
        {
            Debug.Log("Error while scanning. " + result.Exception.Message);
        }
        else
        {
            Debug.Log("SCAN COUNT: " + result.Response.ScannedCount);
            if (result.Request.TableName.Equals("DiggyLoot_Users"))
            {
                DynamoDBWrapper.UserTableScanResult = GetScanResult(result);
                UsersScanComplete.Invoke();
            }
            else if (result.Request.TableName.Equals("DiggyLoot_Gifts"))
            {
                DynamoDBWrapper.GiftsTableScanResult = GetScanResult(result);
                GiftsScanComplete.Invoke();
            }
        }
    }

    /// <summary>
    /// Insert an item into the database
    /// </summary>
    /// <param name="item">The item to insert</param>
    /// <param name="purpose">With FirstTimeUserData, a failed condition is reported as success</param>
    public void PutItem(DataInsertPurpose purpose, string tableName, Dictionary<string, AttributeValue> item, string conditionExpression = null, Dictionary<string, AttributeValue> expressionAttributeValues = null)
    {
        // The condition and its attribute values are optional; when they are null the put carries
        // no condition.
        var request = new PutItemRequest
        {
            TableName = tableName,
            ConditionExpression = conditionExpression,
            ExpressionAttributeValues = expressionAttributeValues,
            Item = item
        };

        Client.PutItemAsync(request, (AmazonServiceResult<PutItemRequest, PutItemResponse> result) =>
        {
            if (result.Exception != null)
            {
                // The first-time case is recognised by a substring of the exception message rather
                // than by exception type, so it depends on that exact service message text.
                if (purpose == DataInsertPurpose.FirstTimeUserData &&
                    result.Exception.Message.Contains("The conditional request failed"))
                {
                    PutComplete.Invoke(ActionResult.Success);
                }
                else
                {
                    PutComplete.Invoke(ActionResult.Failure);
                }
            }
            else
            {
                PutComplete.Invoke(ActionResult.Success);
            }
        });
    }

    /// <summary>
    /// Only the key and the update expression are sent, so the expression cannot use :value
    /// placeholders. Completion reports Failure on any exception and Success otherwise.
    /// </summary>
    public void UpdateItem(string tableName, Dictionary<string, AttributeValue> primaryKey, string updateExpression)
    {
        var request = new UpdateItemRequest
        {
            TableName = tableName,
            Key = primaryKey,
            UpdateExpression = updateExpression
        };

        Client.UpdateItemAsync(request, (AmazonServiceResult<UpdateItemRequest, UpdateItemResponse> result) =>
        {
            UpdateComplete.Invoke(result.Exception != null ? ActionResult.Failure : ActionResult.Success);
        });
    }

    /// <summary>
    /// Converts raw items to model objects, using the table name to pick the type. The name must be
    /// one of the two known tables: for any other name GetObjectByName returns null and
    /// FillWithData is then called on null. An empty list returns an empty list.
    /// </summary>
    public List<CommonModelObject> GetScanResult(string tableName, List<Dictionary<string, AttributeValue>> items)
    {
        List<CommonModelObject> objects = new List<CommonModelObject>();
        foreach (var item in items)
        {
            var obj = GetObjectByName(tableName);
            obj.FillWithData(item);
            objects.Add(obj);
        }
        return objects;
    }

    /// <summary>
    /// Same conversion applied to one response's items, taking the table name from the request.
    /// </summary>
    public List<CommonModelObject> GetScanResult(AmazonServiceResult<ScanRequest, ScanResponse> result)
    {
        List<CommonModelObject> objects = new List<CommonModelObject>();
        foreach (var item in result.Response.Items)
        {
            var obj = GetObjectByName(result.Request.TableName);
            obj.FillWithData(item);
            objects.Add(obj);
        }
        return objects;
    }


    /// <summary>
    /// Clears the table cache
    /// </summary>
    public void ClearTableCache()
    {
        // Acts on the SDK's static Table cache rather than on this instance's client.
        Table.ClearTableCache();
    }

    /// <summary>
    /// Returns a new, empty TUsers or TGifts for the two known names and null for any other name.
    /// </summary>
    private CommonModelObject GetObjectByName(string tableName)
    {
        CommonModelObject obj = null;
        if (tableName.Equals("DiggyLoot_Users"))
            obj = new TUsers();
        else if (tableName.Equals("DiggyLoot_Gifts"))
            obj = new TGifts();

        return obj;
    }

    // Event classes
    public class DynamoDBEvent : UnityEvent<ActionResult>
    {

    }
}
