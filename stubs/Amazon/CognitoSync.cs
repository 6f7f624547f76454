// Stands in for the AWS Mobile SDK for Unity's Cognito Sync: a local replacement of the service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.CognitoIdentity;

namespace Amazon.CognitoSync
{
	public class AmazonCognitoSyncConfig
	{
		public RegionEndpoint RegionEndpoint { get; set; }
	}
}

namespace Amazon.CognitoSync.Model { }

namespace Amazon.CognitoSync.SyncManager
{
	/// <summary>
	/// Datasets of the credentials' current identity: aws/cognito/local/ID/NAME.json is the device's copy (changes not yet
	/// synchronized are Dirty), aws/cognito/remote/ID/NAME.json the service's copy. ID is the identity id with ':' as '_'.
	/// </summary>
	public class CognitoSyncManager
	{
		public CognitoSyncManager(CognitoAWSCredentials credentials, AmazonCognitoSyncConfig config) { Credentials = credentials; }

		internal CognitoAWSCredentials Credentials { get; private set; }

		public Dataset OpenOrCreateDataset(string datasetName)
		{
			Dataset dataset = new Dataset(this, datasetName);
			if (dataset.Metadata == null)
				dataset.SaveLocal(new Dictionary<string, Record>());
			return dataset;
		}

		/// <summary>Deletes every local dataset on the device; the service's copies stay.</summary>
		public void WipeData(bool wipeCredentialsAndID)
		{
			string local = AwsStore.PathOf("cognito", "local");
			if (Directory.Exists(local))
				Directory.Delete(local, true);
			if (wipeCredentialsAndID)
				Credentials.Clear();
		}

		internal static string PathOf(string side, string identityId, string datasetName)
		{
			return AwsStore.PathOf("cognito", side, AwsStore.FileName(identityId), datasetName + ".json");
		}

		/// <summary>Moves a guest's local datasets to the identity its login gave, except those that identity already holds.</summary>
		internal static void MoveLocalData(string fromId, string toId)
		{
			string from = AwsStore.PathOf("cognito", "local", AwsStore.FileName(fromId));
			string to = AwsStore.PathOf("cognito", "local", AwsStore.FileName(toId));
			if (!Directory.Exists(from))
				return;
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
				if (!File.Exists(Path.Combine(to, Path.GetFileName(file))))
					File.Move(file, Path.Combine(to, Path.GetFileName(file)));
			Directory.Delete(from, true);
		}
	}

	internal class Record
	{
		public string Value;
		public long SyncCount;
		public DateTime Modified;
		public bool Dirty;
	}

	public class Dataset
	{
		readonly CognitoSyncManager _manager;
		readonly string _name;
		bool _syncing;

		internal Dataset(CognitoSyncManager manager, string name)
		{
			_manager = manager;
			_name = name;
		}

		public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
		public event EventHandler<SyncFailureEventArgs> OnSyncFailure;

		string LocalPath { get { return CognitoSyncManager.PathOf("local", _manager.Credentials.GetIdentityId(), _name); } }

		/// <summary>Null when the device holds no such dataset for the current identity (after WipeData, say).</summary>
		public DatasetMetadata Metadata { get { return File.Exists(LocalPath) ? new DatasetMetadata(_name) : null; } }

		public IDictionary<string, string> ActiveRecords
		{
			get { return LoadLocal().Where(r => r.Value.Value != null).ToDictionary(r => r.Key, r => r.Value.Value); }
		}

		public string Get(string key)
		{
			Record record;
			return LoadLocal().TryGetValue(key, out record) ? record.Value : null;
		}

		public void Put(string key, string value)
		{
			Dictionary<string, Record> records = LoadLocal();
			Record record;
			if (records.TryGetValue(key, out record) && record.Value == value)
				return;
			records[key] = new Record { Value = value, SyncCount = record == null ? 0 : record.SyncCount, Modified = DateTime.UtcNow, Dirty = true };
			SaveLocal(records);
		}

		/// <summary>On a later frame: pulls the service's newer records, pushes the local changes, then raises OnSyncSuccess
		/// (OnSyncFailure with no network). A record changed on both sides keeps the later change. A call while a sync of
		/// the dataset is on its way joins that sync (it carries the records as they are when it runs): one answer.</summary>
		public void SynchronizeAsync(object options = null)
		{
			if (_syncing)
				return;
			_syncing = true;
			// A sync takes several round trips: it answers a frame after the other calls of its frame.
			UnityEngine.StandIn.Engine.Post(() => AwsStore.Run(Merge, error =>
			{
				_syncing = false;
				if (error == null)
				{
					UnityEngine.Debug.Log("Cognito Sync: " + _name + " synchronized for " + _manager.Credentials.GetIdentityId());
					if (OnSyncSuccess != null) OnSyncSuccess(this, new SyncSuccessEventArgs());
				}
				else if (OnSyncFailure != null)
					OnSyncFailure(this, new SyncFailureEventArgs(error));
			}));
		}

		void Merge()
		{
			string remotePath = CognitoSyncManager.PathOf("remote", _manager.Credentials.GetIdentityId(), _name);
			Dictionary<string, Record> local = LoadLocal(), remote = AwsStore.Load<Dictionary<string, Record>>(remotePath);
			foreach (KeyValuePair<string, Record> theirs in remote)
			{
				Record mine;
				if (!local.TryGetValue(theirs.Key, out mine) || theirs.Value.SyncCount > mine.SyncCount && (!mine.Dirty || theirs.Value.Modified > mine.Modified))
					local[theirs.Key] = new Record { Value = theirs.Value.Value, SyncCount = theirs.Value.SyncCount, Modified = theirs.Value.Modified };
			}
			foreach (KeyValuePair<string, Record> mine in local.Where(r => r.Value.Dirty))
			{
				Record theirs;
				mine.Value.SyncCount = (remote.TryGetValue(mine.Key, out theirs) ? theirs.SyncCount : 0) + 1;
				mine.Value.Dirty = false;
				remote[mine.Key] = new Record { Value = mine.Value.Value, SyncCount = mine.Value.SyncCount, Modified = mine.Value.Modified };
			}
			AwsStore.Save(remotePath, remote);
			SaveLocal(local);
		}

		Dictionary<string, Record> LoadLocal() { return AwsStore.Load<Dictionary<string, Record>>(LocalPath); }

		internal void SaveLocal(Dictionary<string, Record> records) { AwsStore.Save(LocalPath, records); }
	}

	public class DatasetMetadata
	{
		internal DatasetMetadata(string datasetName) { DatasetName = datasetName; }

		public string DatasetName { get; private set; }
	}

	public class SyncSuccessEventArgs : EventArgs { }

	public class SyncFailureEventArgs : EventArgs
	{
		public SyncFailureEventArgs(Exception exception) { Exception = exception; }

		public Exception Exception { get; private set; }
	}
}
