using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class LevelFilesTests : GameTest
	{
		/// <summary>Past Egypt (the developers' panel), Templars' first level opens from the map and is played: one dig
		/// drops the player onto the chest beside the gate.</summary>
		[Fact]
		public void Level21OpensFromTheMapAndIsPlayedToItsGate()
		{
			Program.Start();
			Engine.Run(5);
			Program.Execute("type LevelNumber 20");
			Program.Execute("click UnlockLevels");
			MapTests.OpenMap();
			Program.Execute("click Level 21");
			Assert.Equal("Level 21", Program.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
			Program.Execute("click Play");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Game" && GameReferences.Instance.camera.ScrollingFinished.Value && !UIManager.Instance.isFadingIn));
			Program.Execute("click Start Digging");
			// A press on the bomb button without a drag leaves no button selected, so the tap reaches the ground.
			Program.Execute("click Bomb");
			Program.Tap(new Vector2(1, 4));

			Assert.True(RunUntil(() => Player.instance.isCelebrating));
			Assert.Equal(21, ApplicationManager.Instance.selectedLevelIndex);
			Assert.Equal(1, GameManager.instance.CurrentLevelStars);
		}
	}
}
