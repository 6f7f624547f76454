/*
 * Counts dataset sync completions against an expected total and raises SyncComplete when the last
 * one reports. Synchronize records how many datasets are expected and starts each async sync.
 * SyncSuccessCallback and SyncFailureCallback each store a SyncResult and increment an observed
 * counter. The counter's change handler checks for completion and then resets the counter, the
 * expected total and the result list for the next round.
 */
using System;
using Amazon.CognitoSync.SyncManager;
using System.Collections.Generic;
using UnityEngine.Events;

public class CognitoSynchronizer {
    #region Private Structs
    private struct SyncResult {
        #region Constructor
        public SyncResult(string datasetName, bool wasSyncSuccessful, string message) : this() {
            DatasetName = datasetName;
            WasSyncSuccessful = wasSyncSuccessful;
            Message = message;
        }
        #endregion

        #region Public Properties

        public string DatasetName { get; set; }

        public bool WasSyncSuccessful { get; set; }

        public string Message { get; set; }

        #endregion
    }
    #endregion

    #region Constructor
    public CognitoSynchronizer(CognitoSyncManager syncManager) {
        SyncComplete = new UnityEvent();
        SyncResultList = new List<SyncResult>();
        DatasetsCurrentlySynchronized = new ObservedValue<int>(0);
        DatasetsCurrentlySynchronized.OnValueChange += OnDatasetsCurrentlySynchronizedChanged;

        SyncManager = syncManager;
    }
    #endregion

    #region Public Properties

    public UnityEvent SyncComplete { get; set; }

    public CognitoSyncManager SyncManager { get; set; }

    #endregion

    #region Private Properties
    private int DatasetsToSynchronize { get; set; }

    private ObservedValue<int> DatasetsCurrentlySynchronized { get; set; }

    private List<SyncResult> SyncResultList { get; set; }

    #endregion

    #region Public Methods

    /// <summary>
    /// Expects exactly one callback before completion.
    /// </summary>
    public void Synchronize(Dataset dataset) {
        DatasetsToSynchronize = 1;
        dataset.SynchronizeAsync(null);
    }

    /// <summary>
    /// With an empty list the expected total is 0 and no callback arrives, so SyncComplete is not
    /// raised.
    /// </summary>
    public void Synchronize(List<Dataset> datasets) {
        DatasetsToSynchronize = datasets.Count;
        datasets.ForEach(ds => ds.SynchronizeAsync(null));
    }

    public void SyncSuccessCallback(object sender, SyncSuccessEventArgs e) {
        // The sender must be the Dataset that finished, because its metadata supplies the name
        // recorded for the result.
        SyncResult syncResult = new SyncResult(((Dataset)sender).Metadata.DatasetName, true, "Sync Successful");
        SyncResultList.Add(syncResult);
        DatasetsCurrentlySynchronized.Value += 1;
    }

    public void SyncFailureCallback(object sender, SyncFailureEventArgs e) {
        // Failures still advance the counter, so one failed dataset does not stall completion for
        // the others.
        SyncResult syncResult = new SyncResult(((Dataset)sender).Metadata.DatasetName, false, e.Exception.Message);
        SyncResultList.Add(syncResult);
        DatasetsCurrentlySynchronized.Value += 1;
    }

    private void OnDatasetsCurrentlySynchronizedChanged() {
        // Example: with 3 datasets expected, the third callback, success or failure, brings the
        // value to 3 and completes the round. The Value > 0 check keeps an expected total of 0
        // from completing at once.
        if (DatasetsCurrentlySynchronized.Value > 0 && DatasetsCurrentlySynchronized.Value == DatasetsToSynchronize) {
            if (SyncResultList.Exists(r => !r.WasSyncSuccessful)) {
                string errors = BuildErrorString(SyncResultList);
            }

            // State is reset before SyncComplete is invoked, so a listener that starts another
            // round begins from zero.
            DatasetsToSynchronize = 0;
            DatasetsCurrentlySynchronized.SetSilently(0);

            SyncResultList.Clear();
            SyncComplete.Invoke();
        }
    }

    /// <summary>
    /// Produces one "Dataset/Error" line per failed result, joined by newlines.
    /// </summary>
    private string BuildErrorString(List<SyncResult> syncResultList) {
        List<string> errors = new List<string>();
        syncResultList.ForEach(r => {
            if (!r.WasSyncSuccessful) {
                string error = string.Format("Dataset: {0}, Error: {1}", r.DatasetName, r.Message);
                errors.Add(error);
            }
        }
                              );
        return string.Join("\n", errors.ToArray());
    }
    #endregion
}
