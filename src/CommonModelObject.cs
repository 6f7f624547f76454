using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using UnityEngine.Events;

/// <summary>
/// The base class for objects to be saved and retrieve to DynamoDB
/// </summary>
public abstract class CommonModelObject
{
    public class DataInsertCompleteEvent : UnityEvent<DataInsertPurpose, ActionResult>
    {
    }

    public class BatchDataInsertEvent : UnityEvent<DataInsertPurpose, ActionResult>
    {
    }

    /// <summary>
    /// Shared static event for every subclass, so listeners can tell concurrent single saves apart
    /// only by the purpose passed with each result.
    /// </summary>
    public static DataInsertCompleteEvent DataInsertComplete = new DataInsertCompleteEvent();
    /// <summary>
    /// Separate static event, raised once per batch rather than once per item.
    /// </summary>
    public static BatchDataInsertEvent BatchDataInsertComplete = new BatchDataInsertEvent();

    public delegate void HandleDynamoDBRetrieveDelegate<T>(AmazonDynamoDBResult<T> result) where T : CommonModelObject;

    /// <summary>
    /// Subclasses implement this, typically by calling Insert with themselves and the given
    /// purpose.
    /// </summary>
    public abstract void InsertData(DataInsertPurpose purpose);

    public abstract void FillWithData(Dictionary<string, AttributeValue> results);

    protected void Insert<T>(T commonObject, DataInsertPurpose purpose) where T : CommonModelObject
    {
        // The save runs asynchronously, so the event fires later from the callback, not before
        // this method returns.
        AmazonManager.DynamoDBManager.Context.SaveAsync(commonObject, result =>
        {
            if (result.Exception == null)
            {
                DataInsertComplete.Invoke(purpose, ActionResult.Success);
            }
            else
            {
                DataInsertComplete.Invoke(purpose, ActionResult.Failure);
            }
        });
    }

    protected void Retrieve<T>(string id, HandleDynamoDBRetrieveDelegate<T> handleResult) where T : CommonModelObject
    {
        // The id is the hash key passed to the load.
        AmazonManager.DynamoDBManager.Context.LoadAsync<T>(id, result =>
        {
            // On a failed load handleResult is not called at all, so callers receive no signal of
            // the error.
            if (result.Exception == null)
            {
                handleResult(result);
            }
        });
    }

    protected static void BatchInsert<T>(List<T> commonObjectList, DataInsertPurpose purpose) where T : CommonModelObject
    {
        var itemsToWrite = AmazonManager.DynamoDBManager.Context.CreateBatchWrite<T>();
        // Every object in the list goes into one batch write, and one result covers them all.
        itemsToWrite.AddPutItems(commonObjectList);

        // A failure of any part of the batch reports Failure for the whole purpose.
        itemsToWrite.ExecuteAsync(result =>
        {
            if (result.Exception == null)
            {
                BatchDataInsertComplete.Invoke(purpose, ActionResult.Success);
            }
            else
            {
                BatchDataInsertComplete.Invoke(purpose, ActionResult.Failure);
            }
        });
    }
}
