using System;
using FyberPlugin;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>Rewarded ads: each watched ad adds its reward once and leaves the audio as the user had it.</summary>
	public class AdsTests : GameTest
	{
		public AdsTests()
		{
			ShopTests.ForgetStore();
		}

		/// <summary>The map with music off and sound on, as the user set them.</summary>
		static void OpenMapMusicOff(Action beforeMap = null)
		{
			ShopTests.OpenMap(beforeMap);
			CognitoWrapper.MusicState = Audio.AudioState.Off;
			CognitoWrapper.SoundState = Audio.AudioState.On;
		}

		/// <summary>The last ad was watched yesterday, so the daily prompt is due.</summary>
		static void Yesterday()
		{
			PlayerPrefs.SetString("AdLastWatched", UnbiasedTime.Now.AddDays(-1).ToShortDateString());
		}

		static void AssertAudioAsTheUserHadIt()
		{
			Assert.Equal(Audio.AudioState.Off, CognitoWrapper.MusicState);
			Assert.Equal(Audio.AudioState.On, CognitoWrapper.SoundState);
		}

		/// <summary>Fyber has a rewarded video ready (FyberManager asks for one 10 s after its first start in the process).</summary>
		static void VideoReady()
		{
			Engine.Run(11);
			if (!FyberManager.IsRewardedVideoAvailable)
				RewardedVideoRequester.Create().Request();
			Engine.Frame();
		}

		[Fact]
		public void UnityAdForEnergyAddsOneEnergy()
		{
			OpenMapMusicOff();
			Energy.Current = 2;
			Engine.Run(0.1f);

			Program.Execute("click Ad For Energy");
			Engine.Run(1);

			Assert.Equal(3, Energy.Current);
			AssertAudioAsTheUserHadIt();
		}

		[Fact]
		public void DailyPromptOpensOnANewDayAndItsAdAddsTheAmountShown()
		{
			OpenMapMusicOff(Yesterday);
			int goldBars = GoldBars.Current;
			Assert.NotNull(Program.Find("Watch Unity Ad"));

			Program.Execute("click Watch Unity Ad");
			Engine.Run(1);

			Assert.Equal(goldBars + WatchAnAd.REWARD, GoldBars.Current);
			Assert.Null(Program.Find("Watch Unity Ad"));
			Assert.Equal(UnbiasedTime.Now.ToShortDateString(), PlayerPrefs.GetString("AdLastWatched"));
		}

		[Fact]
		public void ShopVideoAdAddsItsRewardOnce()
		{
			OpenMapMusicOff();
			VideoReady();
			int goldBars = GoldBars.Current;
			Program.Execute("click Add Gold Bars");
			Engine.Run(0.1f);

			Program.Execute("click Free Gold Bars");
			Engine.Run(1);

			Assert.Equal(goldBars + 5, GoldBars.Current);
			AssertAudioAsTheUserHadIt();
		}

		[Fact]
		public void PromptVideoAdAddsItsRewardOnce()
		{
			OpenMapMusicOff(Yesterday);
			VideoReady();
			int goldBars = GoldBars.Current;

			Program.Execute("click Watch Video");
			Engine.Run(1);

			Assert.Equal(goldBars + WatchAnAd.REWARD, GoldBars.Current);
			Assert.Null(Program.Find("Watch Video"));
			AssertAudioAsTheUserHadIt();
		}
	}
}
