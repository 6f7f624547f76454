// Stands in for the Facebook SDK for Unity (Facebook.Unity): a local sign-in service, no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET }

	public static class FB
	{
		static FB()
		{
			Engine.Resetting += () => { IsInitialized = false; Token = null; };
		}

		internal static AccessToken Token { get; private set; }
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return Token != null; } }
		static string User { get { return Environment.GetEnvironmentVariable("FACEBOOK_USER") ?? "10000:Local Player"; } }
		/// <summary>The login the device keeps between starts: the logged-in user's "id:name".</summary>
		static string LoginFile { get { return Path.Combine(Application.persistentDataPath, "facebook-login.json"); } }
		static string loggedInUser;

		/// <summary>Finds the login kept from an earlier start, if any.</summary>
		public static void Init(InitDelegate onInitComplete)
		{
			Engine.Post(() =>
			{
				IsInitialized = true;
				if (File.Exists(LoginFile)) LogInAs(JsonConvert.DeserializeObject<string>(File.ReadAllText(LoginFile)));
				if (onInitComplete != null) onInitComplete();
			});
		}

		/// <summary>Logs in as FACEBOOK_USER ("id:name"), by default one local user, and keeps the login.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			// Permissions are ignored and no dialog is shown, so the result is never Cancelled and
			// never an error, unlike the SDK's login.
			LogInAs(User);
			File.WriteAllText(LoginFile, JsonConvert.SerializeObject(User));
			Answer(callback, new Result { AccessToken = Token });
		}

		static void LogInAs(string user)
		{
			loggedInUser = user;
			Token = new AccessToken(Person(user)[ID]);
			Debug.Log("Facebook: logged in as " + user);
		}

		public static void LogOut()
		{
			Token = null;
			File.Delete(LoginFile);
		}

		/// <summary>Answers "/me..." with the logged-in user and the friends of FACEBOOK_FRIENDS ("id:name,id:name"), "/{id}/picture..." with a blank texture.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			// The method and any fields asked for are ignored: each /me answer has id, first_name,
			// last_name and friends, where the Graph API returns only the requested fields.
			var result = new Result();
			if (!IsLoggedIn) result.Error = "Not logged in";
			else if (query.StartsWith("/me"))
			{
				var friends = (Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS") ?? "")
					.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => (object)Person(f.Trim())).ToList();
				result.ResultDictionary = Person(loggedInUser);
				result.ResultDictionary["friends"] = new Dictionary<string, object> { { "data", friends } };
			}
			else if (query.Contains("/picture")) result.Texture = new Texture2D(256, 256);
			else result.Error = "Unsupported query: " + query;
			Answer(callback, result);
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			// No dialog is shown, and the result has no request id or recipients, which the SDK's
			// app request result gives.
			Debug.Log("Facebook: app request \"" + message + "\" to " + string.Join(",", to ?? new string[0]));
			Answer(callback, new Result());
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
			{
				Debug.Log("Facebook: app invite " + appLinkUrl);
				Answer(callback, new Result());
			}
		}

		const string ID = "id";

		static Dictionary<string, object> Person(string idName)
		{
			int colon = idName.IndexOf(':');
			string name = colon < 0 ? "" : idName.Substring(colon + 1).Trim();
			int space = name.IndexOf(' ');
			return new Dictionary<string, object>
			{
				{ ID, colon < 0 ? idName : idName.Substring(0, colon) },
				{ "first_name", space < 0 ? name : name.Substring(0, space) },
				{ "last_name", space < 0 ? "" : name.Substring(space + 1) },
			};
		}

		static void Answer<T>(FacebookDelegate<T> callback, Result result) where T : IResult
		{
			if (callback != null) Engine.Post(() => callback((T)(IResult)result));
		}

		class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult
		{
			public string Error { get; set; }
			public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
			public bool Cancelled { get; set; }
			public AccessToken AccessToken { get; set; }
			public Texture2D Texture { get; set; }
		}
	}

	public class AccessToken
	{
		internal AccessToken(object userId)
		{
			UserId = userId.ToString();
			TokenString = "local-facebook-token-" + UserId;
		}

		public static AccessToken CurrentAccessToken { get { return FB.Token; } }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}
}
