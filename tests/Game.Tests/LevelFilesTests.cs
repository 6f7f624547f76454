using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class LevelFilesTests : GameTest
	{
		static string Title() => Program.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text;

		/// <summary>Play from the open details, then the quests panel's Start Digging.</summary>
		static void StartDigging()
		{
			Program.Execute("click Play");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Game" && GameReferences.Instance.camera.ScrollingFinished.Value && !UIManager.Instance.isFadingIn));
			Program.Execute("click Start Digging");
		}

		/// <summary>From the start, the developers' panel passes the levels before n; the map opens level n's details.</summary>
		static void OpenFromTheMap(int n)
		{
			Program.Start();
			Engine.Run(5);
			Program.Execute("type LevelNumber " + (n - 1));
			Program.Execute("click UnlockLevels");
			MapTests.OpenMap();
			MapTests.WaitForInput();
			Program.Execute("click Level " + n);
		}

		/// <summary>From the start, the developers' panel passes the levels before n; level n is played from the map.</summary>
		internal static void StartFromTheMap(int n)
		{
			OpenFromTheMap(n);
			StartDigging();
		}

		/// <summary>The digs (by default the one that drops the player onto the chest beside a placeholder level's gate), to
		/// the gate.</summary>
		static void DigToTheGate(params int[] digs)
		{
			digs = digs.Length > 0 ? digs : new[] { 1, 4 };
			for (int i = 0; i < digs.Length; i += 2)
			{
				Program.Tap(new Vector2(digs[i], digs[i + 1]));
				Engine.Run(3);
			}
			Assert.True(RunUntil(() => Player.instance.isCelebrating));
			Assert.Equal(1, GameManager.instance.CurrentLevelStars);
		}

		/// <summary>Play from the open details, and the digs to the gate.</summary>
		internal static void PlayToTheGate(params int[] digs)
		{
			StartDigging();
			DigToTheGate(digs);
		}

		/// <summary>The passed popup's Next, back to the map.</summary>
		internal static void Next()
		{
			Assert.True(RunUntil(() => UIManager.Instance.levelSuccess.activeSelf));
			Engine.Run(2);
			Program.Execute("click Next");
		}

		/// <summary>From the start, the developers' panel passes the levels before this one; it is played from the map to
		/// its gate and passed.</summary>
		internal static void PassAfterThePanel(int level, params int[] digs)
		{
			StartFromTheMap(level);
			DigToTheGate(digs);
			Next();
		}

		[Fact]
		public void Level21OpensFromTheMapAndIsPlayedToItsGate()
		{
			// The developers' panel passes Egypt, which unlocks Templars.
			OpenFromTheMap(21);
			Assert.Equal("Level 21", Title());
			PlayToTheGate();
			Assert.Equal(21, ApplicationManager.Instance.selectedLevelIndex);
		}

		[Fact]
		public void Level5sTrophyIsPickedUpOnTheWayFoundAfterThePassAndRevealedInTheMansionAndTrophyRoom()
		{
			StartFromTheMap(5);
			Program.Tap(new Vector2(3, 4));
			Assert.True(RunUntil(() => TrophyManager.IsCurrentPickedUp));
			Engine.Run(2);
			Program.Tap(new Vector2(3, 3));
			Next();
			Assert.Contains("text Statue Name: Luxor's Ankh", Program.Screen());
			Program.Execute("click CloseTrophyFound");
			Engine.Run(0.5f);
			Assert.Null(Program.Find("Statue Name"));

			// On the map it is pending; the mansion's trophy page reveals it, and the trophy room then lights its piece.
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Map" && Program.Screen().Contains("text Pending Trophies: 1"), 30));
			Program.Execute("click Mansion");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Mansion"));
			Engine.Run(0.5f);
			Program.Execute("click Trophies");
			Engine.Run(2);
			Assert.True(Program.Find("Egypt/Artefacts/Trophies/Trophy 1").GetComponent<Animator>().GetBool(Strings.AnimatorParameters.Appear));
			Engine.Run(7);
			Program.Execute("click Back");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Map" && EventSystem.current != null));
			Program.Execute("click Trophy Room");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "TrophyRoom"));
			Assert.Equal(new[] { true, false, false, false, false }, TrophyRoomTests.Lit(TrophyRoomTests.StatueOf(Area.Type.Egypt)));
		}

		[Fact]
		public void AHalloweenLevelsHintIsCharged()
		{
			MapTests.ToMenu();
			MapTests.OpenMap();
			MapTests.WaitForInput();
			Program.Execute("click Halloween Portal");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Halloween Map" && Program.Find("Level 1") != null));
			MapTests.WaitForInput();
			Program.Execute("click Level 1");
			StartDigging();
			int hints = Hints.Current;
			Program.Execute("click Hint");
			Assert.Equal(hints - 1, Hints.Current);
		}

		[Fact]
		public void TheHalloweenPortalOpensAMapOfHalloweenLevelsAndOneIsPlayed()
		{
			MapTests.ToMenu();
			MapTests.OpenMap();
			MapTests.WaitForInput();
			Program.Execute("click Halloween Portal");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Halloween Map" && Program.Find("Level 1") != null));
			Assert.NotNull(Program.Find("Level 10"));
			Assert.Null(Program.Find("Level 11"));
			MapTests.WaitForInput();
			Program.Execute("click Level 1");
			Assert.Equal("Level 1", Title());
			PlayToTheGate();
			Assert.Equal(-30, ApplicationManager.Instance.selectedLevelIndex);

			// Passed, the exit portal takes the player back to the map of Zone 1.
			Next();
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Map" && EventSystem.current != null));
			Program.Execute("click Halloween Portal");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Halloween Map" && EventSystem.current != null));
			Program.Execute("click Exit Portal");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Map" && Program.Find("Gate Templars") != null));
		}
	}
}
