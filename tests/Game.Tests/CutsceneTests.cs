using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class CutsceneTests : GameTest
	{
		/// <summary>Level 1 (the tutorial's level) opened from the menu: the Game scene starts its cutscene as play begins.</summary>
		static CutsceneDialogues StartTutorial()
		{
			Host.Program.Start();
			RunUntil(() => Engine.ActiveSceneName == "Menu");
			Engine.Run(0.5f);
			ApplicationManager.Instance.PlayLevel(ApplicationManager.GetLevel(ApplicationManager.LoadLevelXML(1)), 1);
			SceneLoader.Load("Game");
			RunUntil(() => Engine.ActiveSceneName == "Game");
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene is CutsceneGameTutorial, 2));
			Engine.Frame();
			return CutsceneManager.Instance.ActiveCutscene.Dialogue;
		}

		static void Tap(int x, int y) => Host.Program.Tap(new Vector2(x, y));

		/// <summary>Its dialogue and hand, the squares it allows one at a time, then its way to the gate: the drop, the falling
		/// block, the gas trap and its quest star, the ladder and the block dropped on the enemy.</summary>
		[Fact]
		public void Level1TutorialLetsOnlyItsSquaresBeDugAndIsPlayedToTheGate()
		{
			CutsceneDialogues dialogue = StartTutorial();
			Assert.Contains("Tap the ground beside you to dig it.", Host.Program.Screen());
			Engine.Run(1);
			Assert.True(dialogue.IsOnIndex(0));

			Tap(5, 8);
			Engine.Run(0.5f);
			Assert.NotNull(Level.Ground(5, 8));
			Tap(1, 13);
			Engine.Run(0.5f);
			Assert.Null(Level.Ground(1, 13));
			Assert.NotNull(Object.FindObjectOfType<CutsceneGameTutorial>().hand);

			Tap(2, 13);
			Assert.True(RunUntil(() => dialogue.IsOnIndex(2), 10));
			// A tap moves the dialogue on while the player walks to the falling block.
			Tap(0, 14);
			Assert.True(RunUntil(() => Player.instance.Location == new Coordinates(5, 10) && dialogue.IsOnIndex(4), 10));
			Tap(5, 8);
			Assert.True(RunUntil(() => dialogue.IsOnIndex(6), 10));
			Tap(1, 9);
			Assert.True(RunUntil(() => dialogue.IsOnIndex(11), 40));
			Assert.Equal(new Coordinates(1, 4), Player.instance.Location);
			Tap(4, 5);
			Assert.True(RunUntil(() => UIManager.Instance.levelSuccess.activeSelf, 20));
			// The block dropped on the enemy squashes it: both quests are done.
			Assert.True(System.Array.TrueForAll(ApplicationManager.Instance.CurrentLevel.quests, q => q.IsComplete));
		}

		[Fact]
		public void ADialogueLineAdvancesOnItsTimerAndOnTaps()
		{
			CutsceneDialogues dialogue = StartTutorial();
			// A line without an input wait stays 2.5 s plus 0.05 s a character once it begins.
			Engine.Run(4);
			Assert.True(dialogue.IsOnIndex(0));
			Engine.Run(0.5f);
			Assert.Contains("Dig down and drop one square.", Host.Program.Screen());

			// Line 1 waits for the tutorial's event: a tap only shows it in full, the event frees it, a tap moves on.
			Tap(3, 16);
			Tap(3, 16);
			Assert.True(dialogue.IsOnIndex(1));
			dialogue.InputEventRecieved();
			Tap(3, 16);
			Assert.Contains("Ladders take you up and down.", Host.Program.Screen());
			// The first tap on a line being written shows it in full, the next one moves on.
			Tap(3, 16);
			Assert.True(dialogue.IsOnIndex(2));
			Tap(3, 16);
			Assert.Contains("Stand beside the falling block.", Host.Program.Screen());
		}

		/// <summary>Level 1 passed with 3 stars, as the game's win leaves it: the score saved, the stars change and the next
		/// level's details kept for the map; then back to the map.</summary>
		static void PassLevel1AndOpenMap()
		{
			MapTests.ToMenu();
			Zone.SetStoredInfo(Zone.Type.Zone1, 1);
			CognitoWrapper.SetLevelScoreAndStars(1, 1000, 3);
			ApplicationManager.Instance.selectedLevelIndex = 1;
			ApplicationManager.Instance.StarsChanged = new LevelStarsChanged(0, 3, 1);
			ApplicationManager.Instance.ShowLevelDetailsInMap(2);
			MapTests.OpenMap();
		}

		[Fact]
		public void AfterAPassTheMapCharacterWalksToTheNextButton()
		{
			PassLevel1AndOpenMap();
			Transform character = Host.Program.Find("Character").transform;
			Vector3 level2 = Host.Program.Find("Level 2").transform.position;
			Assert.IsType<CutsceneMapWalkPlayer>(CutsceneManager.Instance.ActiveCutscene);
			Assert.False(Host.Program.Find("Side Bars") != null);

			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene == null, 10));
			Assert.True(Vector2.Distance(character.position, level2) < 0.06f);
			Assert.Equal(2, Zone.Active.SelectedLevel);
			Assert.Equal("Level 2", Host.Program.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
		}

		/// <summary>The Halloween map from the map's portal on a first visit.</summary>
		static void EnterHalloweenMap()
		{
			Host.Program.Execute("click Halloween Portal");
			RunUntil(() => Engine.ActiveSceneName == "Halloween Map" && Host.Program.Find("Level 1") != null);
			Engine.Run(0.5f);
		}

		[Fact]
		public void TheHalloweenMapIsEnteredThroughItsPortalAndLeftOnceItsLevelIsPassed()
		{
			MapTests.ToMenu();
			MapTests.OpenMap();
			EnterHalloweenMap();
			Assert.IsType<CutsceneMapSpecialPortal>(CutsceneManager.Instance.ActiveCutscene);
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene == null, 10));
			Assert.Equal(Host.Program.Find("Portal To").transform.position, Host.Program.Find("Character").transform.position);
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.SpecialMapPortal, (int) CutsceneMapSpecialPortal.ID.HalloweenEnter));

			// The exit portal takes the player back once the special map's level is passed.
			Host.Program.Execute("click Exit Portal");
			Engine.Run(2);
			Assert.Equal("Halloween Map", Engine.ActiveSceneName);
			CognitoWrapper.SetLevelScoreAndStars(-30, 100, 1);
			Host.Program.Execute("click Exit Portal");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Map" && Host.Program.Find("Level 1") != null));
		}

		[Fact]
		public void APlayedCutsceneDoesNotPlayAgainInTheNextRun()
		{
			MapTests.ToMenu();
			MapTests.OpenMap();
			EnterHalloweenMap();
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene == null, 10));

			// The player quits; a new run starts on the same saved data.
			Application.Quit();
			ResetGameStatics();
			Engine.Reset();
			Host.Program.Start();
			RunUntil(() => Engine.ActiveSceneName == "Menu");
			MapTests.OpenMap();
			EnterHalloweenMap();
			Assert.Null(CutsceneManager.Instance.ActiveCutscene);
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.SpecialMapPortal, (int) CutsceneMapSpecialPortal.ID.HalloweenEnter));
		}

		[Fact]
		public void PlayedFlagsAreStoredAndReadBack()
		{
			StartGame();
			RunUntil(() => Engine.ActiveSceneName == "Menu");
			Assert.False(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.LockGate, (int) CutsceneMapLockGate.ID.ChinaGateLock));
			StoredCutscene.SetPlayed(CutsceneOld.ScenarioOld.LockGate, (int) CutsceneMapLockGate.ID.ChinaGateLock);
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.LockGate, (int) CutsceneMapLockGate.ID.ChinaGateLock));
			Assert.False(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.SpecialMapPortal, (int) CutsceneMapSpecialPortal.ID.HalloweenEnter));

			// A flag saved under the old flat key (8: the Halloween entrance) counts, and moves to the new key.
			CognitoWrapper.SetCutscenePlayed(8);
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.SpecialMapPortal, (int) CutsceneMapSpecialPortal.ID.HalloweenEnter));
			Assert.True(CognitoWrapper.WasCutscenePlayed((int) CutsceneOld.ScenarioOld.SpecialMapPortal * 1000 + (int) CutsceneMapSpecialPortal.ID.HalloweenEnter));
		}
			/// <summary>Levels 1 to last passed with 3 stars, the map's route on the last one and the next level's details kept
		/// (no star change, so the map goes straight on to its level-passed cutscene); then back to the map.</summary>
		static void PassLevelsAndOpenMap(int last)
		{
			MapTests.ToMenu();
			for (int level = 1; level <= last; level++)
				CognitoWrapper.SetLevelScoreAndStars(level, 1000, 3);
			Zone.SetStoredInfo(Zone.Type.Zone1, last);
			ApplicationManager.Instance.ShowLevelDetailsInMap(last + 1);
			MapTests.OpenMap();
		}

		[Fact]
		public void AfterLevel5TheProfessorPointsToTheMansionWhoseIntroLeadsToTheTrophyRoomAndBack()
		{
			PassLevelsAndOpenMap(5);
			Assert.IsType<CutsceneTrophyRoomIntroMap>(CutsceneManager.Instance.ActiveCutscene);
			Assert.False(Host.Program.Find("Mansion") != null);
			Assert.Contains("You found your first trophy!", Host.Program.Screen());
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene == null));
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.TrophyRoomIntroOnMap, (int) CutsceneTrophyRoomIntroMap.ID.TrophyRoomIntroMap));

			// The mansion's part: the trophy room button picked out, then the trophy room's way back ends it.
			Host.Program.Execute("click Mansion");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Mansion"));
			Engine.Run(0.5f);
			Assert.IsType<CutsceneMansionIntroMain>(CutsceneManager.Instance.ActiveCutscene);
			Assert.True(Host.Program.Find("Intro Darken") != null);
			Host.Program.Execute("click Trophies");
			Assert.False(Host.Program.Find("Intro Darken") != null);
			Engine.Run(1);
			Host.Program.Execute("click Back");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Map"));
			Assert.True(CutsceneMansionIntroMain.IsStored());
		}

		[Fact]
		public void TheTrophyRoomIntroSpeaksOnceTheStatuesAreUpAndFreesTheInput()
		{
			MapTests.ToMenu();
			for (int level = 1; level <= 5; level++)
				CognitoWrapper.SetLevelScoreAndStars(level, 1000, 3);
			SceneLoader.Load("TrophyRoom");
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "TrophyRoom"));
			Assert.IsType<CutsceneTrophyRoomIntroMain>(CutsceneManager.Instance.ActiveCutscene);
			Engine.Run(4.5f);
			Assert.Contains("Every trophy piece builds a statue.", Host.Program.Screen());
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene == null));
			Assert.True(CutsceneTrophyRoomIntroMain.IsStored());
			Assert.True(TrophyRoom.Cycle.Instance.eventSystem.activeSelf);
		}

		[Fact]
		public void PassingAnAreasLastLevelBringsTheVillainWhoLocksTheNextGate()
		{
			LevelFilesTests.PassAfterThePanel(140);
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene is CutsceneMapLockGate));
			// She comes out of her portal, speaks, locks the gate and goes back in.
			GameObject portal = Object.FindObjectOfType<CutsceneMapLockGate>().villainPortal;
			Assert.True(RunUntil(() => portal.activeSelf, 10));
			Assert.True(RunUntil(() => Host.Program.Screen().Contains("This gate stays shut!"), 5));
			Assert.False(portal.activeSelf);
			Assert.True(RunUntil(() => Object.FindObjectOfType<ParticleSystem>() != null));
			Assert.True(RunUntil(() => portal.activeSelf, 10));
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene == null, 20));
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.LockGate, (int) CutsceneMapLockGate.ID.VikingsGateLock));
			Engine.Run(0.5f);
			Assert.Equal("Level 140", Host.Program.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
		}

		[Fact]
		public void AtTheZoneExitTheBalloonRisesAndTakesThePlayerToTheNextZone()
		{
			LevelFilesTests.PassAfterThePanel(120);
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene is CutsceneMapWalkPlayer, 10));

			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene is CutsceneMapZoneExitBalloon, 10));
			Assert.Contains("All aboard the balloon!", Host.Program.Screen());
			Transform balloon = Host.Program.Find("Zone Exit").transform;
			float start = balloon.position.y;
			Assert.True(RunUntil(() => balloon.position.y > start + 5f, 15));
			Assert.False(Host.Program.Find("Character") != null);
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "TravelLog", 15));
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.MapZoneExitBalloon, (int) CutsceneMapZoneExitBalloon.ID.Zone1Exit));
			Assert.Equal(Zone.Type.Zone2, Zone.Loaded);
			Assert.True(Area.Type.Goldmine.WasUnlocked());
		}

		[Fact]
		public void PassingTheWorldsLastAreaCongratulatesThenTellsThatNoMoreLevelsAreOut()
		{
			LevelFilesTests.PassAfterThePanel(300);
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene is CutsceneMapWorldEndNoMoreLevelsMessage));

			// The message (closable after 2 s) opens the end popup; closing that brings the professor.
			Engine.Run(2.5f);
			Host.Program.Execute("click Congratulations Message");
			Assert.Contains("Congratulations on completing 300 levels.", Host.Program.Screen());
			// The message's end plays the dialogue itself, not as the manager's active cutscene.
			var dialogue = Object.FindObjectOfType<CutsceneMapWorldEndNoMoreLevelsDialogue>();
			Host.Program.Execute("click Close End Message");
			Assert.True(RunUntil(() => dialogue.Active != null));
			Assert.Contains("That was the last level, for now.", Host.Program.Screen());
			Assert.True(RunUntil(() => dialogue.Active == null));
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.WorldEndNoMoreLevelsDialogue, (int) CutsceneMapWorldEndNoMoreLevelsDialogue.ID.WorldEnd));
			Assert.True(MapReferences.Instance.eventSystem.activeSelf);
			Assert.False(Area.Type.RapaNui.WasUnlocked());
		}

		/// <summary>A Halloween build (the start option GAME_EDITION sets its ApplicationManager's edition, as the build's scene holds it).</summary>
		[Fact]
		public void AHalloweenBuildIntroducesItsPumpkinPortalOnANewPlayersFirstMap()
		{
			System.Environment.SetEnvironmentVariable("GAME_EDITION", "Halloween");
			try { MapTests.ToMenu(); }
			finally { System.Environment.SetEnvironmentVariable("GAME_EDITION", null); }
			MapTests.OpenMap();
			Assert.IsType<CutsceneHalloweenIntro>(CutsceneManager.Instance.ActiveCutscene);
			Assert.Contains("A strange pumpkin portal has opened!", Host.Program.Screen());
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene == null));
			Assert.True(StoredCutscene.WasPlayed(CutsceneOld.ScenarioOld.HalloweenIntro, (int) CutsceneHalloweenIntro.ID.HalloweenIntro));
			// The portal is lifted over the darkened map and pointed at.
			Transform portal = Host.Program.Find("Halloween Portal").transform;
			Assert.Equal("Dialogue Canvas", portal.parent.name);
			Assert.True(Host.Program.Find("Halloween Intro Darken") != null);
			Assert.True(Host.Program.Find("Pointing Hand(Clone)") != null);
		}
	}
}
