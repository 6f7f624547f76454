using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class PlayLevelTests : GameTest
	{
		/// <summary>Starts the game, waits for the menu, then opens level n as the map does: the level handed over, then the Game scene.</summary>
		static void Play(int n) => Play(n, n);

		/// <summary>Level file n in level index's place. Level 1 is the tutorial's; its former shape (coins, a chest, the gate) is
		/// level 4's file, played in level 2's place, where play starts without the quests panel.</summary>
		static void Play(int n, int index)
		{
			Host.Program.Start();
			RunUntil(() => Engine.ActiveSceneName == "Menu");
			Engine.Run(0.5f);
			ApplicationManager.Instance.PlayLevel(ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(n)), index);
			SceneLoader.Load("Game");
			RunUntil(() => Engine.ActiveSceneName == "Game");
			// The fade in ends before a tap can dig.
			Engine.Run(1);
		}

		static void Tap(int x, int y)
		{
			Host.Program.Tap(new Vector2(x, y));
		}

		/// <summary>Level 4's way down: into the pit at column 1, then onto the corridor's floor, then along it to the gate.</summary>
		static void WalkLevel4ToTheGate()
		{
			Tap(1, 4);
			Assert.True(RunUntil(() => Player.instance.Location.y == 4));
			Tap(1, 3);
			Assert.True(RunUntil(() => Player.instance.isCelebrating));
		}

		// Read apart from the test bodies: the cloud wrapper's statics need the started game.
		static int StoredStars(int level) => Stars.GetForLevel(level);
		static int StoredScore(int level) => Score.GetForLevel(level);
		static void StoreResult(int level, int score, int stars) => CognitoWrapper.SetLevelScoreAndStars(level, score, stars);

		[Fact]
		public void WinningALevelStoresScoreAndStarsAndNextGoesToTheMap()
		{
			Play(4, 2);
			WalkLevel4ToTheGate();
			// Three digs, two coins and the chest; completing the chest quest doubles the score.
			Assert.Equal(2, Level.Instance.coins.Value);
			Assert.Equal((2 * 10 + 2 * 100 + 300) * 2, Level.Instance.score.Value);
			Assert.Equal(1, GameManager.instance.CurrentLevelStars);

			// The player's controller celebrates, then enters the gate; the passed popup opens.
			Assert.True(RunUntil(() => UIManager.Instance.levelSuccess.activeSelf));
			Assert.True(GameManager.instance.GameOver);
			int score = Level.Instance.score.Value;
			Assert.True(score > 1040 + 1000);
			// The popup counts up to the score, a second per star.
			Engine.Run(2);
			Assert.Contains("text Passed Score: " + score, Host.Program.Screen());
			Assert.Equal(score, StoredScore(2));
			Assert.Equal(1, StoredStars(2));

			Host.Program.Execute("click Next");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Map"));
		}

		[Fact]
		public void ACoinThatMakesFiveAddsItsBonusToTheScore()
		{
			Play(4, 2);
			// Three coins already taken: the level's second coin makes five.
			Level.Instance.coins.Value = 3;
			WalkLevel4ToTheGate();
			Assert.Equal(5, Level.Instance.coins.Value);
			// Its 100 and the 500 bonus that its popup shows, before the chest quest doubles the score.
			Assert.Equal((2 * 10 + 2 * 100 + 500 + 300) * 2, Level.Instance.score.Value);
		}

		[Fact]
		public void PassingLevel3AnimatesItsStarsOnTheMapAndOpensTheNextLevel()
		{
			Play(3);
			Tap(3, 4);
			Assert.True(RunUntil(() => Player.instance.Location.y == 4));
			Tap(2, 4);
			Assert.True(RunUntil(() => UIManager.Instance.levelSuccess.activeSelf));
			Engine.Run(2);
			Host.Program.Execute("click Next");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Map"));

			// The stars animate from none to the one earned; then the map takes input and opens level 4.
			Assert.True(RunUntil(() => Host.Program.Find("Title")?.GetComponent<TMPro.TextMeshProUGUI>().text == "Level 4"));
			Assert.True(MapReferences.Instance.eventSystem.activeSelf);
			Assert.Equal(1, Host.Program.Find("Level 3").GetComponentInChildren<Animator>().GetInteger("current stars"));
		}

		[Fact]
		public void AWorseReplayKeepsTheBetterScoreAndStars()
		{
			Play(4, 2);
			StoreResult(2, 10000000, 3);
			WalkLevel4ToTheGate();

			Assert.True(RunUntil(() => UIManager.Instance.levelSuccess.activeSelf));
			Assert.True(GameManager.instance.ShowLevelPassedButtons);
			Assert.Equal(10000000, StoredScore(2));
			Assert.Equal(3, StoredStars(2));
		}

		[Fact]
		public void FallingTwoRowsKillsThePlayerAndTheLevelRestarts()
		{
			Play(4, 2);
			// The corridor lies under column 2: the player drops two rows at once.
			Tap(2, 4);
			Assert.True(RunUntil(() => Player.instance.IsDead));
			Assert.True(RunUntil(() => GameManager.instance.GameOver));
			Assert.False(UIManager.Instance.levelSuccess.activeSelf);

			// The loss fades out and loads the level again, as a second try.
			Assert.True(RunUntil(() => ApplicationManager.TimesPlayedThisLevel == 2));
			Engine.Run(1);
			Assert.False(GameManager.instance.GameOver);
			Assert.False(Player.instance.IsDead);
			Assert.Equal(1, TimeTracker.Instance.NumberOfTries);
		}

		[Fact]
		public void TheGasTrapKillsAPlayerWhoDropsBesideIt()
		{
			Play(2);
			// Column 4 lies in the gas of the skull at (5,4), which the player has not yet stepped on.
			Tap(4, 4);
			Assert.True(RunUntil(() => Player.instance.IsDead, 5));
			Assert.Equal(4, Player.instance.Location.y);
			Assert.Equal(PlayerSpriteStates.GasSit09.ToString(), Player.instance.mainAnimator.GetComponent<ModelSprites>().activeSpriteState.name);
			Assert.True(RunUntil(() => GameManager.instance.GameOver));
		}

		[Fact]
		public void TheQuestLogListsTheLevelsQuestsWithTheirCounts()
		{
			Play(2);
			Host.Program.Execute("click Quest Log");
			string screen = Host.Program.Screen();
			Assert.Contains("Quest Count: 1x", screen);
			Assert.Contains("Quest Text: " + ApplicationManager.Instance.CurrentLevel.quests[1].ShortDescriptionString, screen);
			Host.Program.Execute("click Start Digging");
			Assert.DoesNotContain("Quest Count", Host.Program.Screen());
		}

		[Fact]
		public void CreditsOpenFromALevelsSettingsAndPauseIt()
		{
			Play(2);
			Host.Program.Execute("click Settings");
			Host.Program.Execute("click Credits");
			Assert.NotNull(Host.Program.Find("CloseCredits"));
			Assert.Equal(0, Time.timeScale);
			Host.Program.Execute("click CloseCredits");
			Assert.Equal(1, Time.timeScale);
		}

		[Fact]
		public void SteppingOnTheTrapDisablesItForItsQuestAndScore()
		{
			Play(2);
			Assert.True(RunUntil(() => Player.instance.Location.x == 5));
			Engine.Run(1);
			Assert.True(ApplicationManager.Instance.CurrentLevel.quests.OfType<DisableTrapsQuest>().Single().IsComplete);
			// The quest completes (doubling the score, still 0) before the trap's 250 is added.
			Assert.Equal(250, Level.Instance.score.Value);

			// Now the drop beside the skull is safe.
			Tap(4, 4);
			Assert.True(RunUntil(() => Player.instance.Location.y == 4));
			Engine.Run(2);
			Assert.False(Player.instance.IsDead);
		}

		[Fact]
		public void TheEnemyKillsAPlayerWhoDropsIntoItsPocket()
		{
			Play(3);
			Tap(4, 4);
			Assert.True(RunUntil(() => Player.instance.IsDead));
			Assert.Equal(4, Player.instance.Location.x);
			Assert.True(RunUntil(() => GameManager.instance.GameOver));
		}

		[Fact]
		public void OnlyDigableGroundDigsIntoAHole()
		{
			Play(3);
			Ground wall = Level.Ground(3, 3);
			Assert.Equal(GroundType.Undestructable, wall.Type);
			Assert.False(wall.DigAttempt());
			Assert.NotNull(Level.Ground(3, 3));

			Ground top = Level.Ground(0, 4);
			Assert.True(top.DigAttempt());
			Assert.Null(Level.Ground(0, 4));
			Assert.True(top.HasBeenDugOut);
			Assert.Equal(10, Level.Instance.score.Value);
		}

		[Fact]
		public void AfterStartDiggingATapDigs()
		{
			Play(4);
			Host.Program.Execute("click Start Digging");
			Tap(0, 4);

			Assert.Null(Level.Ground(0, 4));
		}

		[Fact]
		public void ALevelFileSurvivesTheRoundTrip()
		{
			Model.Level level = ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(2));
			var serializer = new XmlSerializer(typeof(Model.Level));
			var text = new StringWriter();
			serializer.Serialize(text, level);
			Model.Level again = (Model.Level)serializer.Deserialize(new StringReader(text.ToString()));

			Assert.Equal(level.ground.Select(g => g.Type + " " + g.location), again.ground.Select(g => g.Type + " " + g.location));
			Assert.Equal(1, ((Model.GasTrapGround)again.ground.Single(g => g.Type == GroundType.GasTrap)).rightRange);
			Assert.Equal(level.objects.Select(o => o.Type), again.objects.Select(o => o.Type));
			Assert.Equal(new[] { QuestType.CollectChests, QuestType.DisableTraps }, again.quests.Select(q => q.Type));
			Assert.Equal(1, again.quests[0].HowManyForQuest);
			Assert.Equal(6, again.Width);
			Assert.Equal(5, again.SurfaceAltitude + 1);
		}
	}
}
