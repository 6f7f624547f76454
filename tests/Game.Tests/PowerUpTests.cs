using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class PowerUpTests : GameTest
	{
		static bool RunUntil(System.Func<bool> done, float seconds = 15f)
		{
			for (float t = 0; t < seconds && !done(); t += 0.1f)
				Engine.Run(0.1f);
			return done();
		}

		/// <summary>Opens level n from the menu as the map does, with the hint introduction level passed, and starts it from the
		/// quests panel.</summary>
		static void Play(int n)
		{
			Host.Program.Start();
			RunUntil(() => Engine.ActiveSceneName == "Menu");
			Engine.Run(0.5f);
			PassIntroductionLevel();
			ApplicationManager.Instance.PlayLevel(ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(n)), n);
			SceneLoader.Load("Game");
			RunUntil(() => Engine.ActiveSceneName == "Game");
			RunUntil(() => GameReferences.Instance.camera.ScrollingFinished.Value);
			Host.Program.Execute("click Start Digging");
		}

		static int HintsLeft() => Hints.Current;
		static int TimeStopsLeft() => TimeStop.Current;
		static void PassIntroductionLevel() => CognitoWrapper.SetLevelScoreAndStars(HintSystem.IntroductionLevel, 1000, 1);

		[Fact]
		public void AHintIsSpentAndTheReplayOnlyDigsTheHintedTile()
		{
			Play(9);
			int hints = HintsLeft();
			Assert.True(GameManager.instance.DidGameStart);

			Host.Program.Execute("click Hint");
			Assert.Equal(hints - 1, HintsLeft());
			// The level loads again with the hints of its file: at 2 s play stops at the hinted tile (3,4).
			Assert.True(RunUntil(() => ApplicationManager.TimesPlayedThisLevel == 2));
			Assert.True(RunUntil(() => Time.timeScale == 0, 5));
			Assert.True(Level.Ground(0, 4).DigAttempt() == false);
			Host.Program.Tap(new Vector2(3, 4));
			Assert.Null(Level.Ground(3, 4));
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void TheTimeStopSpendsOneFreezesPlayAndIgnoresTaps()
		{
			PressForTimeStop._shouldSubtractOne = true;
			Play(1);
			int stops = TimeStopsLeft();
			Vector3 at = Player.instance.transform.position;

			Host.Program.Execute("click Time Stop");
			Assert.Equal(stops - 1, TimeStopsLeft());
			Assert.True(RunUntil(() => Time.timeScale == 0, 5));
			at = Player.instance.transform.position;
			Host.Program.Tap(new Vector2(2, 4));
			Engine.Run(1);
			Assert.NotNull(Level.Ground(2, 4));
			Assert.Equal(at, Player.instance.transform.position);

			Host.Program.Execute("click Time Stop");
			Assert.True(RunUntil(() => Time.timeScale == 1, 5));
			Assert.Equal(stops - 1, TimeStopsLeft());
		}

		[Fact]
		public void TheBombDigsTheTilesAroundWhereItIsDropped()
		{
			Play(1);
			Host.Program.Drag(new Vector2(4, 9), new Vector2(4, 4));
			Engine.Run(0.5f);
			Assert.Null(Level.Ground(3, 4));
			Assert.Null(Level.Ground(4, 4));
			Assert.Null(Level.Ground(5, 4));
			Assert.NotNull(Level.Ground(2, 4));
		}
	}
}
