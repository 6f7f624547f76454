/*
 * Plays levels with the hint, time stop and bomb power ups. Play records a pass of the hint
 * introduction level and runs an optional setup. It then loads the level, waits for the camera
 * scroll and presses Start Digging. Hints lead to a replay that only allows the hinted tiles in
 * order. The time stop freezes play until pressed again. The bomb clears a row of three. With a
 * power up at zero, its button opens the shop, where a pack is bought only if the gold bars cover
 * its price.
 */
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class PowerUpTests : GameTest
	{
		/// <summary>Opens level n from the menu as the map does, with the hint introduction level passed, and starts it from the
		/// quests panel.</summary>
		static void Play(int n, System.Action before = null)
		{
			Host.Program.Start();
			RunUntil(() => Engine.ActiveSceneName == "Menu");
			Engine.Run(0.5f);
			// The pass is stored before the setup callback, so a callback that sets counts is not
			// overwritten by it.
			PassIntroductionLevel();
			before?.Invoke();
			ApplicationManager.Instance.PlayLevel(ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(n)), n);
			SceneLoader.Load("Game");
			RunUntil(() => Engine.ActiveSceneName == "Game");
			// Start Digging is clicked only after the camera's scroll has finished.
			RunUntil(() => GameReferences.Instance.camera.ScrollingFinished.Value);
			Host.Program.Execute("click Start Digging");
		}

		static int HintsLeft() => Hints.Current;
		static int TimeStopsLeft() => TimeStop.Current;
		static int GoldBarsLeft() => GoldBars.Current;
		static void SetCounts(int hints, int stops, int goldBars) { Hints.Current = hints; TimeStop.Current = stops; GoldBars.Current = goldBars; }
		static void PassIntroductionLevel() => CognitoWrapper.SetLevelScoreAndStars(HintSystem.IntroductionLevel, 1000, 1);

		[Fact]
		public void AHintIsSpentAndTheReplayOnlyDigsTheHintedTile()
		{
			Play(9);
			int hints = HintsLeft();
			Assert.True(GameManager.instance.DidGameStart);

			Host.Program.Execute("click Hint");
			// The hint is paid for at the click, before the replay loads.
			Assert.Equal(hints - 1, HintsLeft());
			// The level loads again with the hints of its file: play stops at each hinted tile in turn, (3,4) then (2,4), to the gate.
			Assert.True(RunUntil(() => ApplicationManager.TimesPlayedThisLevel == 2));
			Assert.True(RunUntil(() => Time.timeScale == 0, 5));
			// While the replay waits at a hinted tile, other ground refuses to dig.
			Assert.True(Level.Ground(0, 4).DigAttempt() == false);
			Host.Program.Tap(new Vector2(3, 4));
			Assert.Null(Level.Ground(3, 4));
			// Digging the hinted tile lets time run again until the next hinted tile.
			Assert.Equal(1, Time.timeScale);
			Assert.True(RunUntil(() => Time.timeScale == 0, 5));
			Host.Program.Tap(new Vector2(2, 4));
			Assert.True(RunUntil(() => Player.instance.isCelebrating, 5));
		}

		[Fact]
		public void AfterTheLastHintedTileAnyTileDigsAgain()
		{
			Play(9);
			Host.Program.Execute("click Hint");
			Assert.True(RunUntil(() => ApplicationManager.TimesPlayedThisLevel == 2));
			Assert.True(RunUntil(() => Time.timeScale == 0, 5));
			Host.Program.Tap(new Vector2(3, 4));
			Assert.True(RunUntil(() => Time.timeScale == 0, 5));
			Host.Program.Tap(new Vector2(2, 4));
			// Once the last hinted tile (2,4) is dug, (4,4) digs normally.
			Host.Program.Tap(new Vector2(4, 4));
			Assert.Null(Level.Ground(4, 4));
		}

		[Fact]
		public void Level9sFirstPlayIntroducesTheHintWhoseButtonStartsTheGame()
		{
			LevelFilesTests.StartFromTheMap(9);
			Assert.Contains("text Introduction Title: Hint Introduction", Host.Program.Screen());
			Host.Program.Tap(new Vector2(3, 4));
			// During the introduction taps do not dig; only after Continue does the same tap
			// remove the tile.
			Assert.NotNull(Level.Ground(3, 4));

			Host.Program.Execute("click Continue");
			Assert.DoesNotContain("Introduction", Host.Program.Screen());
			Host.Program.Tap(new Vector2(3, 4));
			Assert.Null(Level.Ground(3, 4));
		}

		[Fact]
		public void TheTimeStopSpendsOneFreezesPlayAndIgnoresTaps()
		{
			// The flag is set before Play so that the first press is charged.
			PressForTimeStop._shouldSubtractOne = true;
			Play(4);
			int stops = TimeStopsLeft();
			Vector3 at = Player.instance.transform.position;

			Host.Program.Execute("click Time Stop");
			Assert.Equal(stops - 1, TimeStopsLeft());
			Assert.True(RunUntil(() => Time.timeScale == 0, 5));
			at = Player.instance.transform.position;
			Host.Program.Tap(new Vector2(2, 4));
			Engine.Run(1);
			Assert.NotNull(Level.Ground(2, 4));
			// The player's position is compared against its value after the freeze took hold, so
			// the tap neither digs nor moves it.
			Assert.Equal(at, Player.instance.transform.position);

			Host.Program.Execute("click Time Stop");
			Assert.True(RunUntil(() => Time.timeScale == 1, 5));
			// The second press resumes time without spending another stop.
			Assert.Equal(stops - 1, TimeStopsLeft());
		}

		[Fact]
		public void TheBombDigsTheTilesAroundWhereItIsDropped()
		{
			Play(4);
			// Dragging from (4,9) to (4,4) drops the bomb on (4,4); it clears one tile on each
			// side in that row, so (2,4) stays.
			Host.Program.Drag(new Vector2(4, 9), new Vector2(4, 4));
			Engine.Run(0.5f);
			Assert.Null(Level.Ground(3, 4));
			Assert.Null(Level.Ground(4, 4));
			Assert.Null(Level.Ground(5, 4));
			Assert.NotNull(Level.Ground(2, 4));
		}

		/// <summary>With none left, the power up's button opens the shop at its section; then one pack is bought.</summary>
		static void BuyWithNoneLeft(string button, string section, string pack, int goldBars)
		{
			// All power ups are zeroed and the gold bars set before the level loads, so the first
			// press goes to the shop.
			Play(4, () => SetCounts(0, 0, goldBars));
			Host.Program.Execute("click " + button);
			Engine.Run(0.1f);
			// Opening the shop pauses the game.
			Assert.Equal(0, Time.timeScale);
			Assert.True(Host.Program.Find("Shop/" + section).activeInHierarchy);
			Host.Program.Execute("click " + pack);
			Engine.Run(0.1f);
		}

		[Fact]
		public void WithNoHintsTheHintButtonOpensTheShopWhereGoldBarsBuyAPack()
		{
			BuyWithNoneLeft("Hint", "Hint Shop", "Hint Pack 2", 150);
			// Hint Pack 2 gives five hints for 144 gold bars.
			Assert.Equal(5, HintsLeft());
			Assert.Equal(150 - 144, GoldBarsLeft());
		}

		[Fact]
		public void AHintPackCostingMoreGoldBarsThanHeldBuysNothingAndTheShopStaysOpen()
		{
			// 31 gold bars are too few for Hint Pack 1, so nothing changes.
			BuyWithNoneLeft("Hint", "Hint Shop", "Hint Pack 1", 31);
			Assert.Equal(0, HintsLeft());
			Assert.Equal(31, GoldBarsLeft());
			Assert.True(Host.Program.Find("Shop").activeInHierarchy);
		}

		[Fact]
		public void WithNoTimeStopsTheTimeStopButtonOpensTheShopWhereGoldBarsBuyAPack()
		{
			BuyWithNoneLeft("Time Stop", "Time Stop Shop", "Time Stop Pack 1", 12);
			// Time Stop Pack 1 costs all 12 gold bars held, so a balance equal to the price is
			// enough.
			Assert.Equal(1, TimeStopsLeft());
			Assert.Equal(0, GoldBarsLeft());
		}

		[Fact]
		public void ATimeStopPackCostingMoreGoldBarsThanHeldBuysNothingAndTheShopStaysOpen()
		{
			// 152 gold bars are too few for Time Stop Pack 3.
			BuyWithNoneLeft("Time Stop", "Time Stop Shop", "Time Stop Pack 3", 152);
			Assert.Equal(0, TimeStopsLeft());
			Assert.Equal(152, GoldBarsLeft());
			Assert.True(Host.Program.Find("Shop").activeInHierarchy);
		}
	}
}
