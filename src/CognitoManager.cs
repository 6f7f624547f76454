/*
 * Wraps Cognito Sync: the constructor builds a sync manager and synchronizer from the given
 * credentials and region and stores them in static properties, so OpenOrCreateDataset needs an
 * instance to have been created first, and each new instance replaces them for all. Datasets are
 * synchronized only while the Facebook manager reports a login, and a subscribed completion merges
 * data, updates level scores, then raises SyncComplete.
 */
using System;
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;
using UnityEngine;
using UnityEngine.Events;
using Amazon.CognitoSync;

public class CognitoManager
{
    public UnityEvent SyncComplete { get; set; }

    private static CognitoSyncManager SyncManager { get; set; }
    private static CognitoSynchronizer Synchronizer { get; set; }

    public CognitoManager(CognitoAWSCredentials credentials, RegionEndpoint regionEndpoint)
    {
        SyncComplete = new UnityEvent();
        CognitoAWSCredentials credentials1 = credentials;
        AmazonCognitoSyncConfig config = new AmazonCognitoSyncConfig {RegionEndpoint = regionEndpoint};
        SyncManager = new CognitoSyncManager(credentials1, config);
        Synchronizer = new CognitoSynchronizer(SyncManager);
    }
    
    public void Synchronize(Dataset dataset, bool shouldCallback = false)
    {
        if (shouldCallback)
        {
            // The listener is attached even when not logged in, and each call with true attaches
            // another copy, which stays until a completion or RemoveAllListeners.
            Synchronizer.SyncComplete.AddListener(OnSyncComplete);
        }

        if (AmazonManager.FacebookManager.IsLoggedIn)
        {
            Synchronizer.Synchronize(dataset);
        }
    }

    public void Synchronize(List<Dataset> datasets) {
        // This overload always subscribes, unlike the single-dataset one.
        Synchronizer.SyncComplete.AddListener(OnSyncComplete);
        if (AmazonManager.FacebookManager.IsLoggedIn)
        {
            Synchronizer.Synchronize(datasets);
        }
    }

    public void RemoveAllListeners()
    {
        Synchronizer.SyncComplete.RemoveAllListeners();
        SyncComplete.RemoveAllListeners();
    }

    private void OnSyncComplete() {
        // Detaching first makes each subscription handle only one completion.
        Synchronizer.SyncComplete.RemoveListener(OnSyncComplete);
        HandleMerging();
        Grade.UpdateLevelScores();
        SyncComplete.Invoke();
        
    }

    public static Dataset OpenOrCreateDataset(string datasetName)
    {
        Dataset returnDataSet = SyncManager.OpenOrCreateDataset(datasetName);
        returnDataSet.OnSyncSuccess +=
            new EventHandler<SyncSuccessEventArgs>(Synchronizer.SyncSuccessCallback);
        returnDataSet.OnSyncFailure +=
            new EventHandler<SyncFailureEventArgs>(Synchronizer.SyncFailureCallback);
        return returnDataSet;
    }

    public void WipeData()
    {
        SyncManager.WipeData(true);
    }


    private void HandleMerging() {
        CognitoWrapper.MergeData();
    }

}
