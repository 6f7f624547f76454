/*
 * Connects the game to Facebook and Amazon Cognito. It initializes the Facebook SDK, logs the
 * player in and adds the Facebook token to the Cognito credentials. It then fetches the player's
 * profile and up to 20 friends, and loads a profile picture for each of them, cached as PNG files
 * in persistent storage. Progress is reported through UnityEvents; HandleLogIn subscribes one-shot
 * handlers so that a failed login, an empty friends list, a profile request error or the last
 * friend picture ends in LoadingComplete. LogOut clears Facebook, Cognito, DynamoDB and local game
 * state before raising Disconnected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Facebook.Unity;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using System.IO;

public class FacebookManager
{
	public enum ProfilePictureAddedType { Existing, Downloaded }

	private const string APP_ID = "YOUR_FACEBOOK_APP_ID";
	private const string APP_LINK_URL = "https://fb.me/YOUR_FACEBOOK_APP_ID";
	private const string FACEBOOK_SEPARATOR = "/";
	/// <summary>
	/// Expands to picture?width=256&amp;height=256 and is appended after /{user id}/; it is
	/// readonly rather than const because it is built with string.Format.
	/// </summary>
	private readonly string FACEBOOK_PICTURE = string.Format("picture?width={0}&height={0}", TEXTURE_DIMENSION);
	/// <summary>
	/// A single Graph request for the player's names and email plus the first 20 friends with their
	/// id and names; GetUserData and FillFriendsList read its result by the key constants below.
	/// </summary>
	private const string FACEBOOK_PUBLIC_PROFILE_FIELDS = "/me?fields=first_name,last_name,email,friends.limit(20).fields(first_name,id,last_name)";
	private const string ID = "id";
	private const string FIRST_NAME = "first_name";
	private const string LAST_NAME = "last_name";
	private const string FRIENDS_LIST = "friends";
	private const string DATA = "data";
	private const string PROFILE_PICTURES_FOLDER = "ProfilePictures";
	private const string IMAGE_EXTENSION = ".png";
	private const int TEXTURE_DIMENSION = 256;
	/// <summary>
	/// Provider key under which the Facebook token is added to, and removed from, the Cognito
	/// credentials.
	/// </summary>
	private const string AMAZON_PROVIDER_NAME = "graph.facebook.com";
	public const int LOG_IN_REWARD = 30;

	/// <summary>
	/// Counts friend pictures that have finished, whether loaded, downloaded or failed;
	/// ProfilePicturesAdded fires when it equals Friends.Count. Only LogOut resets it.
	/// </summary>
	private int _pictureCounter = 0;
	private bool _didInit = false;

	public UnityEvent InitComplete { get; set; }
	public UnityEvent LoggedIn { get; set; }
	public UnityEvent LoadingComplete { get; set; }
	public UnityEvent Disconnected { get; set; }
	public UnityEvent LogInFailed { get; set; }
	UnityEvent UserDataAcquired { get; set; }
	UnityEvent FriendsListFilled { get; set; }
	UnityEvent ProfilePicturesAdded { get; set; }

	public bool DidInit { get { return _didInit; } }
	public IDictionary<string, object> UserData { get; set; }

	public bool IsLoggedIn { get; set; }
	/// <summary>
	/// Reads the SDK's live session, whereas IsLoggedIn is the flag this class sets on login and
	/// clears on logout.
	/// </summary>
	public bool IsLoggedIn_Core { get { return FB.IsLoggedIn; } }

	public FacebookUser ThisUser { get; set; }

	public bool HasFriends { get; set; }
	public List<FacebookUser> Friends { get; set; }

	string AppLinkURL
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return "https://fb.me/YOUR_FACEBOOK_APP_LINK_ID";
				case RuntimePlatform.Android:
					return "https://fb.me/YOUR_FACEBOOK_APP_LINK_ID";
				default:
					return "https://fb.me/YOUR_FACEBOOK_APP_LINK_ID";
			}
		}
	}

	/// <summary>
	/// Used only for local file paths; Graph paths use FACEBOOK_SEPARATOR directly.
	/// </summary>
	string Separator
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.WindowsEditor:
					return "\\";
				case RuntimePlatform.WindowsPlayer:
					return "\\";
				default:
					return FACEBOOK_SEPARATOR;
			}
		}
	}

	/// <summary>
	/// Example: persistentDataPath followed by /ProfilePictures, or by \ProfilePictures on Windows.
	/// </summary>
	string ProfilePicturesFolderPath { get { return Application.persistentDataPath + Separator + PROFILE_PICTURES_FOLDER; } }

	public FacebookManager()
	{
		InitComplete = new UnityEvent();
		LoggedIn = new UnityEvent();
		LogInFailed = new UnityEvent();
		LoadingComplete = new UnityEvent();
		Disconnected = new UnityEvent();
		UserDataAcquired = new UnityEvent();
		FriendsListFilled = new UnityEvent();
		ProfilePicturesAdded = new UnityEvent();

		IsLoggedIn = false;

		// When the SDK is already initialized no callback is registered, so for this instance
		// DidInit stays false and InitComplete does not fire.
		if (!FB.IsInitialized)
		{
			FB.Init(OnInitComlete);
		}

		Friends = new List<FacebookUser>();

		// CreateDirectory does nothing if the folder already exists, so GetProfilePicture can
		// write files without checking first.
		Directory.CreateDirectory(ProfilePicturesFolderPath);
	}

	void OnInitComlete()
	{
		_didInit = true;
		InitComplete.Invoke();
	}

	/// <summary>
	/// Unsubscribes first so that a later FriendsListFilled does not request every picture again,
	/// then starts one picture load per friend.
	/// </summary>
	void OnFriendsListFilled()
	{
		FriendsListFilled.RemoveListener(OnFriendsListFilled);
		AddProfilePictures();
	}

	/// <summary>
	/// Subscribes the loading chain before starting either login path, because the callbacks can
	/// run during this call when a session already exists. The failure, friends and pictures
	/// handlers unsubscribe themselves after firing, so each login attempt runs each of them once.
	/// </summary>
	public void HandleLogIn()
	{
		LoadingHelper.Instance.AddListener();

		LoadingComplete.AddListener(LoadingHelper.Instance.OnFacebookLoadingComplete);
		LogInFailed.AddListener(OnLoginFailed);
		ProfilePicturesAdded.AddListener(OnProfilePicturesAdded);
		FriendsListFilled.AddListener(OnFriendsListFilled);

		// Opens the datasets when their metadata is still null, so that Synchronize below has a
		// dataset to work on.
		if (CognitoWrapper.GameProgressDataset.Metadata == null) CognitoWrapper.OpenOrCreateDatasets();

		if (IsLoggedIn_Core)
		{
			LoggedIn.Invoke();
			IsLoggedIn = true;

			AddTokenToCredentials();
            AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, true);
			GetUserData();
		}
		else
		{
			// LogOut sets HasDisconnected to 1 and this line sets it to 0; only the value -1
			// renames the LocalData key to the cached Cognito identity.
			if (PlayerPrefs.GetInt("HasDisconnected") == -1)
				CognitoWrapper.RenameKey<string>("LocalData", PlayerPrefs.GetString("CognitoIdentity"));

			PlayerPrefs.SetInt("HasDisconnected", 0);

			FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" },
										FacebookLoginCallback);
		}
	}

	/// <summary>
	/// Success requires no error and a token. A result with no error but no token still takes the
	/// failure branch, which ends loading through OnLoginFailed and raises
	/// AmazonManager.LoadingFailed.
	/// </summary>
	void FacebookLoginCallback(ILoginResult result)
	{
		if (result.Error == null && result.AccessToken != null)
		{
			IsLoggedIn = true;
			LoggedIn.Invoke();

			AddTokenToCredentials();
            AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, true);
            GetUserData();
		}
		else
		{
			LogInFailed.Invoke();
			AmazonManager.LoadingFailed.Invoke();
		}
	}

	void OnLoginFailed()
	{
		LogInFailed.RemoveListener(OnLoginFailed);
		LoadingComplete.Invoke();
	}

	void OnProfilePicturesAdded()
	{
		ProfilePicturesAdded.RemoveListener(OnProfilePicturesAdded);
		LoadingComplete.Invoke();
	}

	/// <summary>
	/// Registers the current Facebook token with the Cognito credentials, then requests the
	/// identity id asynchronously and caches the response when it arrives; callers carry on without
	/// waiting for it.
	/// </summary>
	void AddTokenToCredentials()
	{
		AmazonManager.Credentials.AddLogin(AMAZON_PROVIDER_NAME, AccessToken.CurrentAccessToken.TokenString);
		AmazonManager.Credentials.GetIdentityIdAsync(result => AmazonManager.Credentials.CacheIdentityId(result.Response));
	}

	/// <summary>
	/// A Graph error ends loading at once. On success while still logged in, it stores the raw
	/// result and builds ThisUser. It then starts the player's own picture load, which never
	/// touches _pictureCounter, fills Friends and raises UserDataAcquired. If the session ended
	/// before the response arrives, nothing happens and LoadingComplete is not raised.
	/// </summary>
	void GetUserData()
	{
		AnalyticsManager.SendConnectedToFacebook();

		FB.API(FACEBOOK_PUBLIC_PROFILE_FIELDS, Facebook.Unity.HttpMethod.GET, r =>
		 {
			 if (r.Error != null)
			 {
				 LoadingComplete.Invoke();
				 return;
			 }

			 if (FB.IsLoggedIn)
			 {
				 UserData = r.ResultDictionary;

				 ThisUser = new FacebookUser()
				 {
					 ID = r.ResultDictionary[ID].ToString(),
					 FirstName = r.ResultDictionary[FIRST_NAME].ToString(),
					 LastName = r.ResultDictionary[LAST_NAME].ToString()
				 };

				 GetProfilePicture(ThisUser);

				 FillFriendsList();

				 AnalyticsManager.SetFacebookID(ThisUser.ID);

				 UserDataAcquired.Invoke();
			 }
		 });
	}

	public void LogOut()
	{
		// Resetting the counter and Friends lets the next login count pictures from zero against a
		// fresh list.
		_pictureCounter = 0;
		Friends.Clear();

		DynamoDBWrapper.TablesLoaded = 0;
		DynamoDBWrapper.Scores.Clear();
		DynamoDBWrapper.PendingGifts.Clear();

		PlayerPrefs.SetString("CurrentlyUsedPet", PetType.None.ToString());

		FB.LogOut();

		// The identity id is read here, before Credentials.Clear below, so the next HandleLogIn
		// can reuse it.
		PlayerPrefs.SetString("CognitoIdentity", AmazonManager.Credentials.GetIdentityId());
		IsLoggedIn = false;

		AmazonManager.Credentials.RemoveLogin(AMAZON_PROVIDER_NAME);

		AmazonManager.Credentials.Clear();

		AmazonManager.CognitoManager.WipeData();
		AmazonManager.DynamoDBManager.AreTablesLoaded.SetSilently(false);
		AmazonManager.DynamoDBManager.ClearTableCache();

		PlayerPrefs.SetInt("HasDisconnected", 1);
		CognitoWrapper.ResetToInitial();

		LoadingHelper.Instance.InitializeLoadingSteps();

		GoldBars.Reset();
		Energy.Reset();
		Hints.Reset();
		TimeStop.Reset();

		Disconnected.Invoke();
	}

	/// <summary>
	/// Only signs out of Facebook and drops the token from Cognito; unlike LogOut it keeps friends,
	/// cached data, PlayerPrefs and game resources, and raises no event.
	/// </summary>
	public void QuickLogout()
	{
		FB.LogOut();
		AmazonManager.Credentials.RemoveLogin(AMAZON_PROVIDER_NAME);
	}

	/// <summary>
	/// Reads friends.data from UserData, so it must run after GetUserData stores the result. With
	/// no friends it ends loading directly, since no picture would ever bring the counter up to
	/// Friends.Count.
	/// </summary>
	void FillFriendsList()
	{
		Dictionary<string, object> friendsObject = UserData[FRIENDS_LIST] as Dictionary<string, object>;
		IList friendsList = friendsObject[DATA] as IList;

		HasFriends = friendsList.Count > 0 ? true : false;

		if (HasFriends)
		{
			foreach (IDictionary friend in friendsList)
			{
				FacebookUser user = new FacebookUser()
				{
					ID = friend[ID].ToString(),
					FirstName = friend[FIRST_NAME].ToString(),
					LastName = friend[LAST_NAME].ToString()
				};

				Friends.Add(user);
			}

			FriendsListFilled.Invoke();
		}
		else
		{
			LoadingComplete.Invoke();
		}
	}

	void AddProfilePictures()
	{
		foreach (FacebookUser user in Friends)
		{
			GetProfilePicture(user);
		}
	}

	/// <summary>
	/// Keeps list order and any duplicates.
	/// </summary>
	public List<string> GetFriendsIDs(List<FacebookUser> friends)
	{
		List<string> IDs = friends.Select(f => f.ID).ToList();

		return IDs;
	}

	/// <summary>
	/// Loads the cached file if present, otherwise downloads and saves it. A failed download still
	/// counts so loading can finish; a textureless one never counts.
	/// </summary>
	void GetProfilePicture(FacebookUser user)
	{
		// Example: on Android with ID 123 the path is persistentDataPath/ProfilePictures/123.png.
		// The same name is used both for the cache check and for saving.
		string profilePictureName = ProfilePicturesFolderPath + Separator + user.ID + IMAGE_EXTENSION;

		if (File.Exists(profilePictureName))
		{
			byte[] data;

			using (FileStream f = File.Open(profilePictureName, FileMode.Open))
			{
				BinaryReader b = new BinaryReader(f);
				data = b.ReadBytes((int)f.Length);
			}

			// LoadImage replaces the 256x256 starting size with the decoded image's size, so
			// ResizeTexture sees the real dimensions.
			Texture2D newImage = new Texture2D(TEXTURE_DIMENSION, TEXTURE_DIMENSION);
			newImage.LoadImage(data);
			newImage = ResizeTexture(newImage);

			user.ProfilePicture = Sprite.Create(newImage, new Rect(Vector2.zero, new Vector2(TEXTURE_DIMENSION, TEXTURE_DIMENSION)), Vector2.zero);

			// The player's own picture is left out of the count because Friends.Count covers
			// friends only.
			if (user.ID != AmazonManager.FacebookManager.ThisUser.ID)
			{
				_pictureCounter++;

				if (_pictureCounter == Friends.Count) ProfilePicturesAdded.Invoke();
			}
		}
		else
		{
			// Example request path: /123/picture?width=256&height=256.
			FB.API(FACEBOOK_SEPARATOR + user.ID + FACEBOOK_SEPARATOR + FACEBOOK_PICTURE, Facebook.Unity.HttpMethod.GET, result =>
			{
				if (result.Error != null)
				{
					if (user.ID != AmazonManager.FacebookManager.ThisUser.ID)
					{
						_pictureCounter++;

						if (_pictureCounter == Friends.Count) ProfilePicturesAdded.Invoke();
					}
					return;
				}

				if (result.Texture != null)
				{
					// The PNG is saved before resizing, so the cache holds the downloaded size and
					// is resized again each time it loads.
					byte[] data = result.Texture.EncodeToPNG();

					using (FileStream f = File.Open(profilePictureName, FileMode.Create))
					{
						BinaryWriter b = new BinaryWriter(f);
						b.Write(data);
					}

					Texture2D newImage = ResizeTexture(result.Texture);

					user.ProfilePicture = Sprite.Create(newImage, new Rect(Vector2.zero, new Vector2(TEXTURE_DIMENSION, TEXTURE_DIMENSION)), Vector2.zero);

					if (user.ID != AmazonManager.FacebookManager.ThisUser.ID)
					{
						_pictureCounter++;

						if (_pictureCounter == Friends.Count) ProfilePicturesAdded.Invoke();
					}
				}
			});
		}
	}

	/// <summary>
	/// Only upscales. If the larger side is below 256, the texture is scaled so that side becomes
	/// 258 with the aspect ratio kept; otherwise the input is returned unchanged. Example: 100x50
	/// gives scale 2.58, so 258x129.
	/// </summary>
	Texture2D ResizeTexture(Texture2D texture)
	{
		int max = Mathf.Max(texture.width, texture.height);

		if (max < TEXTURE_DIMENSION)
		{
			float scale = (TEXTURE_DIMENSION + 2) / (float)max;
			int width = (int)(texture.width * scale);
			int height = (int)(texture.height * scale);
			// Draws through a temporary RenderTexture, then restores the previously active target
			// and releases the temporary texture so other rendering is unaffected.
			RenderTexture rt = RenderTexture.GetTemporary(width, height);
			Graphics.Blit(texture, rt);
			RenderTexture previous = RenderTexture.active;
			RenderTexture.active = rt;
			Texture2D scaled = new Texture2D(width, height);
			scaled.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			scaled.Apply();
			RenderTexture.active = previous;
			RenderTexture.ReleaseTemporary(rt);
			texture = scaled;
		}

		return texture;
	}

	/// <summary>
	/// Opens the mobile invite dialog with the platform link and no preview image; the caller's
	/// callback receives the result.
	/// </summary>
	public void InviteFriends(FacebookDelegate<IAppInviteResult> resultCallback)
	{
		Uri appLinkUrl = new Uri(AppLinkURL);

		FB.Mobile.AppInvite(appLinkUrl, null, resultCallback);
	}

	/// <summary>
	/// Sends an app request to one recipient with the given text as its message; the outcome is
	/// only logged.
	/// </summary>
	public void SendNotification(string facebookID, string notificationText)
	{
		string title = notificationText;
		List<string> friends = new List<string>();
		friends.Add(facebookID);

		FB.AppRequest(title,
						friends,
						null,
						null,
						null,
						null,
						"Diggy Loot",
						result =>
						{
							if (result.Error == null)
							{
								Debug.Log("Facebook notification sent successfully");
							}
							else
							{
								Debug.Log("Facebook notification sending failed. Error message: " + result.Error);
							}
						});
	}
}
