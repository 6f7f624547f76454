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

		/// <summary>Play from the open details, then the quests panel's Start Digging and the digs (by default the one
		/// that drops the player onto the chest beside a placeholder level's gate), to the gate.</summary>
		internal static void PlayToTheGate(params int[] digs)
		{
			Program.Execute("click Play");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Game" && GameReferences.Instance.camera.ScrollingFinished.Value && !UIManager.Instance.isFadingIn));
			Program.Execute("click Start Digging");
			digs = digs.Length > 0 ? digs : new[] { 1, 4 };
			for (int i = 0; i < digs.Length; i += 2)
			{
				Program.Tap(new Vector2(digs[i], digs[i + 1]));
				Engine.Run(3);
			}
			Assert.True(RunUntil(() => Player.instance.isCelebrating));
			Assert.Equal(1, GameManager.instance.CurrentLevelStars);
		}

		/// <summary>The passed popup's Next, back to the map.</summary>
		internal static void Next()
		{
			Assert.True(RunUntil(() => UIManager.Instance.levelSuccess.activeSelf));
			Engine.Run(2);
			Program.Execute("click Next");
		}

		/// <summary>From the start, the developers' panel passes the levels before this one, whose details the map then
		/// opens; it is played to its gate and passed.</summary>
		internal static void PassAfterThePanel(int level, params int[] digs)
		{
			Program.Start();
			Engine.Run(5);
			Program.Execute("type LevelNumber " + (level - 1));
			Program.Execute("click UnlockLevels");
			MapTests.OpenMap();
			MapTests.WaitForInput();
			PlayToTheGate(digs);
			Next();
		}

		[Fact]
		public void Level21OpensFromTheMapAndIsPlayedToItsGate()
		{
			Program.Start();
			Engine.Run(5);
			// The developers' panel passes Egypt, which unlocks Templars.
			Program.Execute("type LevelNumber 20");
			Program.Execute("click UnlockLevels");
			MapTests.OpenMap();
			MapTests.WaitForInput();
			Program.Execute("click Level 21");
			Assert.Equal("Level 21", Title());
			PlayToTheGate();
			Assert.Equal(21, ApplicationManager.Instance.selectedLevelIndex);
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
