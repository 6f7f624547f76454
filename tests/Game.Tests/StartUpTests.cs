using Facebook.Unity;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class StartUpTests : GameTest
	{
		/// <summary>Runs frames until the Loading scene gives way; returns the loading bar's last fill.</summary>
		static float RunLoading()
		{
			Image bar = GameObject.Find("Bar").GetComponent<Image>();
			float fill = 0;
			for (int frame = 0; frame < 1200 && Engine.ActiveSceneName == "Loading"; frame++)
			{
				fill = bar.fillAmount;
				Engine.Frame();
			}
			return fill;
		}

		[Fact]
		public void SignedOutStartReachesTheMenuWithTheBarFull()
		{
			StartGame();
			float fill = RunLoading();

			Assert.Equal("Menu", Engine.ActiveSceneName);
			Assert.Equal(1f, fill, 3);
			Assert.True(GameObject.Find("Connect").activeInHierarchy);
		}

		[Fact]
		public void AKeptLoginStartsSignedInUntilLoggedOut()
		{
			// An earlier run logged in: the device keeps the login, the new process starts with none in memory.
			System.Environment.SetEnvironmentVariable("FACEBOOK_USER", "42:Ann Lee");
			FB.LogInWithReadPermissions(null, null);
			StartGame();
			RunLoading();
			Engine.Frame();

			Assert.Equal("Menu", Engine.ActiveSceneName);
			Assert.True(AmazonManager.FacebookManager.IsLoggedIn);
			Assert.Equal("Ann", AmazonManager.FacebookManager.ThisUser.FirstName);
			Assert.True(LoadingHelper.Instance.DidFinishLoading);
			Assert.True(CognitoWrapper.HasConnectedToFacebook);
			Assert.False(MenuUIManager.Instance.facebookButton.gameObject.activeSelf);

			// Logged out, the next start is signed out.
			Program.Execute("click Settings");
			Program.Execute("click Disconnect");
			Program.Execute("click LogOut");
			Engine.Run(2);
			ResetGameStatics();
			StartGame();
			RunLoading();
			Assert.False(AmazonManager.FacebookManager.IsLoggedIn_Core);
			Assert.True(GameObject.Find("Connect").activeInHierarchy);
		}

		[Fact]
		public void TheBarMovesAtMostOnePerSecondTowardsTheWeightedProgress()
		{
			StartGame();
			Engine.Frame();
			// Signed out: the download (done) and the scene load (held at 0.9, counted as done) weigh 5 each.
			Assert.Equal(1f, LoadingScene.Instance.Progress, 3);
			Assert.Equal(2f / 60f, GameObject.Find("Bar").GetComponent<Image>().fillAmount, 3);
		}
	}
}
