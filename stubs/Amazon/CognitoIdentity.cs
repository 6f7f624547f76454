// Stands in for the AWS Mobile SDK for Unity's Cognito Identity: a local replacement of the service.
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.CognitoSync.SyncManager;
using UnityEngine.StandIn;

namespace Amazon.CognitoIdentity
{
	public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);

	public class AmazonCognitoIdentityResult<T>
	{
		public AmazonCognitoIdentityResult(T response) { Response = response; }

		public T Response { get; private set; }
	}

	/// <summary>
	/// The identity id follows the login token: a token always gets the same id. The ids of all tokens and the id cached on
	/// this device are kept in aws/cognito/identity.json. With no token the device has a guest id; the first login of a new
	/// token takes that guest id over, as the service links a login to the current identity.
	/// </summary>
	public class CognitoAWSCredentials
	{
		class Identities
		{
			public string Cached;
			public Dictionary<string, string> Tokens = new Dictionary<string, string>();
		}

		readonly RegionEndpoint _region;
		readonly Dictionary<string, string> _logins = new Dictionary<string, string>();

		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { _region = region; }

		static string StorePath { get { return AwsStore.PathOf("cognito", "identity.json"); } }

		public void AddLogin(string providerName, string token)
		{
			_logins[providerName] = token;
			Resolve();
		}

		public void RemoveLogin(string providerName) { _logins.Remove(providerName); }

		public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback)
		{
			Engine.Post(() => callback(new AmazonCognitoIdentityResult<string>(GetIdentityId())));
		}

		public string GetIdentityId() { return AwsStore.Load<Identities>(StorePath).Cached ?? Resolve(); }

		public void CacheIdentityId(string identityId)
		{
			Identities identities = AwsStore.Load<Identities>(StorePath);
			identities.Cached = identityId;
			AwsStore.Save(StorePath, identities);
		}

		/// <summary>Forgets the cached id; the logins stay, so the next id comes from them (or is a new guest id).</summary>
		public void Clear() { CacheIdentityId(null); }

		/// <summary>When a guest id gives way to another identity, the guest's local datasets go with it.</summary>
		string Resolve()
		{
			Identities identities = AwsStore.Load<Identities>(StorePath);
			string token = _logins.Values.FirstOrDefault(), old = identities.Cached, id;
			bool oldIsGuest = old != null && !identities.Tokens.ContainsValue(old);
			if (token == null)
				id = old ?? _region.SystemName + ":" + Guid.NewGuid();
			else if (!identities.Tokens.TryGetValue(token, out id))
				identities.Tokens[token] = id = oldIsGuest ? old : _region.SystemName + ":" + Guid.NewGuid();
			if (oldIsGuest && id != old)
				CognitoSyncManager.MoveLocalData(old, id);
			identities.Cached = id;
			AwsStore.Save(StorePath, identities);
			return id;
		}
	}
}

namespace Amazon.CognitoIdentity.Model
{
	public class NotAuthorizedException : Runtime.AmazonServiceException
	{
		public NotAuthorizedException(string message) : base(message) { }
	}
}
