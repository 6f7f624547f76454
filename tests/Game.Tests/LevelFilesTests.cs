using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class LevelFilesTests : GameTest
	{
		static string Title() => Program.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text;

		/// <summary>Play from the open details, then the quests panel's Start Digging and one dig, which drops the player
		/// onto the chest beside the gate.</summary>
		static void PlayToTheGate()
		{
			Program.Execute("click Play");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Game" && GameReferences.Instance.camera.ScrollingFinished.Value && !UIManager.Instance.isFadingIn));
			Program.Execute("click Start Digging");
			Program.Tap(new Vector2(1, 4));
			Assert.True(RunUntil(() => Player.instance.isCelebrating));
			Assert.Equal(1, GameManager.instance.CurrentLevelStars);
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
		}
	}
}
