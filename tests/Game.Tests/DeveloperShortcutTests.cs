/*
 * Drives the game's developer panel through the host. Typing a level number and clicking
 * UnlockLevels writes saved progress up to that level, and ClearPrefs erases it. A start setting
 * skips the menus and goes straight into a level. Each test starts from GameTest's fresh data
 * folder.
 */
using System;
using Host;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class DeveloperShortcutTests : GameTest
	{
		static void UnlockUpTo(int level)
		{
			Program.Start();
			// Five seconds gives the loading steps time to finish before the panel is used.
			Engine.Run(5);
			Program.Execute("type LevelNumber " + level);
			Program.Execute("click UnlockLevels");
		}

		[Fact]
		public void UnlockingLevelsSetsScoresStarsTrophiesAndAreas()
		{
			UnlockUpTo(25);

			Assert.Equal(5000, CognitoWrapper.GetLevelScore(25));
			Assert.Equal(3, CognitoWrapper.GetLevelStars(25));
			Assert.Equal(25, CognitoWrapper.GetLastLevelPassed());
			Assert.True(CognitoWrapper.WasAreaUnlocked(Area.Type.Templars));
			Assert.False(CognitoWrapper.WasAreaUnlocked(Area.Type.China));
			Assert.True(CognitoWrapper.WasTrophyCollected(Area.Type.Egypt, 5));
		}

		[Fact]
		public void ClearPrefsWipesProgress()
		{
			UnlockUpTo(25);
			Program.Execute("click ClearPrefs");

			Assert.Equal(0, CognitoWrapper.GetLastLevelPassed());
			Assert.False(CognitoWrapper.WasAreaUnlocked(Area.Type.Templars));
			Assert.False(CognitoWrapper.WasTrophyCollected(Area.Type.Egypt, 5));
		}

		[Fact]
		public void StartLevelOptionGoesStraightIntoTheLevel()
		{
			Environment.SetEnvironmentVariable(LoadingBuilder.StartLevelSetting, "1");
			try
			{
				Program.Start();
				Engine.Run(5);
			}
			finally
			{
				// The setting is cleared in finally, so a failed start cannot leave later tests
				// opening straight into level 1.
				Environment.SetEnvironmentVariable(LoadingBuilder.StartLevelSetting, null);
			}

			Assert.Equal("Game", Engine.ActiveSceneName);
			Assert.Equal(1, ApplicationManager.Instance.selectedLevelIndex);
			Assert.NotNull(ApplicationManager.Instance.CurrentLevel);
		}
	}
}
