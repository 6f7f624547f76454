/*
 * Drives the map scene against a static save, which each test shapes between ToMenu (which resets
 * it) and OpenMap. It checks level buttons' locks and stars, gate unlocking by gold bars or by a
 * pass, ignored input during the map's walk, area ranges, zone travel and camera dragging.
 * WaitForInput must follow OpenMap whenever the map walks the character, or clicks are dropped.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MapTests : GameTest
	{
		/// <summary>From the start to the Menu with a new player's save (the save is static, so it outlives a test); the
		/// save may be set up there before Play opens the map.</summary>
		internal static void ToMenu()
		{
			Program.Start();
			// The loop gives up after 1200 frames without asserting that the Menu was reached.
			for (int frame = 0; frame < 1200 && Engine.ActiveSceneName != "Menu"; frame++)
				Engine.Frame();
			// The reset comes after the Menu is reached, so anything set by the start-up is wiped
			// before a test writes its own save.
			CognitoWrapper.ResetToInitial();
		}

		internal static void OpenMap()
		{
			Program.Execute("click Play");
			// Both conditions are needed: the scene name can change before the Level 1 button
			// exists; up to 600 frames.
			for (int frame = 0; frame < 600 && (Engine.ActiveSceneName != "Map" || Program.Find("Level 1") == null); frame++)
				Engine.Frame();
		}

		/// <summary>Runs until the map takes input again (its walk or cutscene over), as a player waits.</summary>
		internal static void WaitForInput()
		{
			// EventSystem.current being non-null is taken as the map accepting input again.
			RunUntil(() => EventSystem.current != null);
		}

		static Button LevelButton(int level) => Program.Find("Level " + level).GetComponent<Button>();

		/// <summary>The save of a player who passed those levels, and saw the villain lock the gate after the area's last.</summary>
		static void PassLevels(int last, int stars)
		{
			for (int level = 1; level <= last; level++)
				CognitoWrapper.SetLevelScoreAndStars(level, 1000, stars);
			// For example, PassLevels(20, 1) saves levels 1 to 20 with one star each and marks the
			// Templars lock-gate cutscene as played; PassLevels(3, 3) marks no cutscene.
			if (last >= 20)
				StoredCutscene.SetPlayed(CutsceneOld.ScenarioOld.LockGate, (int) CutsceneMapLockGate.ID.TemplarsGateLock);
		}

		[Fact]
		public void OfflineConnectInALevelsDetailsShowsNoInternet()
		{
			// The variable is set for the whole process and this test does not clear it.
			System.Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
			ToMenu();
			OpenMap();
			Program.Execute("click Level 1");
			Program.Execute("click Connect");
			Engine.Run(1);
			Assert.NotNull(Program.Find("CloseNoInternet"));
			Assert.False(MapReferences.Instance.loading.activeSelf);
		}

		[Fact]
		public void PlayingALevelFromTheMapSpendsEnergyAndLoadsIt()
		{
			ToMenu();
			OpenMap();
			Assert.True(LevelButton(1).interactable);
			Assert.False(LevelButton(2).interactable);
			int energy = Energy.Current;

			Program.Execute("click Level 1");
			Assert.Equal("Level 1", Program.Find("Title").GetComponent<TMPro.TextMeshProUGUI>().text);
			Program.Execute("click Play");
			Engine.Run(5);

			// Playing from the map costs exactly one energy.
			Assert.Equal(energy - 1, Energy.Current);
			Assert.Equal(1, ApplicationManager.Instance.selectedLevelIndex);
			Assert.NotNull(ApplicationManager.Instance.CurrentLevel);
			Assert.Equal("Game", Engine.ActiveSceneName);
		}

		[Fact]
		public void GoldBarsUnlockTheNextAreaWhenTheStarsFallShort()
		{
			ToMenu();
			// Twenty one-star passes meet the levels requirement of the Templars area but not its
			// stars, so the gate asks for gold bars.
			PassLevels(20, 1);
			GoldBars.Current = 150;
			OpenMap();
			Assert.False(LevelButton(21).interactable);
			Assert.True(GameObject.Find("Pointing Hand(Clone)").transform.IsChildOf(Program.Find("Gate Templars").transform.parent));

			Program.Execute("click Gate Templars");
			Assert.True(Program.Find("Not Enough Stars").activeInHierarchy);
			Program.Execute("click Unlock With Gold Bars");

			// The unlock takes 112 of the 150 gold bars.
			Assert.Equal(38, GoldBars.Current);
			Assert.True(Area.Type.Templars.WasUnlocked());
			Assert.True(LevelButton(21).interactable);
			Assert.False(LevelButton(22).interactable);
		}

		[Fact]
		public void APassThatMeetsTheNextAreasRequirementWalksThroughItsGate()
		{
			LevelFilesTests.PassAfterThePanel(20, 3, 4, 3, 3);
			Assert.True(RunUntil(() => CutsceneManager.Instance.ActiveCutscene is CutsceneMapLockGate));
			WaitForInput();
			LevelFilesTests.PlayToTheGate(3, 4, 3, 3);
			LevelFilesTests.Next();

			// This wait is allowed 30 seconds, since it spans the level's end, the scene load and
			// the walk.
			Assert.True(RunUntil(() => Engine.ActiveSceneName == "Map" && Program.Find("Title")?.GetComponent<TMPro.TextMeshProUGUI>().text == "Level 21", 30));
			Assert.True(Area.Type.Templars.WasUnlocked());
			Assert.True(Vector2.Distance(Program.Find("Character").transform.position, LevelButton(21).transform.position) < 0.06f);
		}

		[Fact]
		public void TooFewGoldBarsLeaveTheGateLocked()
		{
			ToMenu();
			PassLevels(20, 1);
			GoldBars.Current = 100;
			OpenMap();

			Program.Execute("click Gate Templars");
			Program.Execute("click Unlock With Gold Bars");

			// With 100 gold bars the purchase fails and neither the balance nor the lock changes.
			Assert.Equal(100, GoldBars.Current);
			Assert.False(Area.Type.Templars.WasUnlocked());
			Assert.False(LevelButton(21).interactable);
		}

		[Fact]
		public void AClickWhileTheMapWalkHasInputOffDoesNothing()
		{
			ToMenu();
			PassLevels(3, 3);
			OpenMap();

			// Without WaitForInput, the click lands while the walk after three passes still has
			// input off, so no details open.
			Program.Execute("click Level 1");

			Assert.Null(Program.Find("Title"));
		}

		[Fact]
		public void AGateWithLevelsLeftShowsOnlyThatRequirement()
		{
			ToMenu();
			PassLevels(3, 3);
			OpenMap();
			// Waiting here is what lets the gate click register, unlike the previous test.
			WaitForInput();

			Program.Execute("click Gate Templars");

			Assert.True(Program.Find("Not All Levels Passed").activeInHierarchy);
			Assert.Null(Program.Find("Unlock With Gold Bars"));
		}

		[Fact]
		public void ButtonsShowTheSavedLocksAndStars()
		{
			ToMenu();
			CognitoWrapper.SetLevelScoreAndStars(1, 900, 3);
			CognitoWrapper.SetLevelScoreAndStars(2, 500, 1);
			OpenMap();

			// Passing levels 1 and 2 opens level 3 only.
			Assert.True(LevelButton(3).interactable);
			Assert.False(LevelButton(4).interactable);
			GameObject stars = Program.Find("Level 1").transform.Find("Stars").gameObject;
			// Only the first three children of Stars are counted; the active ones match the saved
			// stars, 3 for level 1 and 1 for level 2.
			Assert.Equal(3, Enumerable.Range(0, 3).Count(i => stars.transform.GetChild(i).gameObject.activeSelf));
			stars = Program.Find("Level 2").transform.Find("Stars").gameObject;
			Assert.Equal(1, Enumerable.Range(0, 3).Count(i => stars.transform.GetChild(i).gameObject.activeSelf));
		}

		[Fact]
		public void AreasCoverTwentyLevelsAndAskForThePreviousOnesAndStars()
		{
			ToMenu();
			// Each area spans twenty levels, so Templars is 21 to 40 and level 41 falls in China.
			Assert.Equal(new[] { 21, 40 }, Area.LevelRange(Area.Type.Templars));
			Assert.Equal(Area.Type.China, Area.FromLevelNumber(41));
			Assert.False(Area.Type.Templars.WasLevelRequirementMet());
			// Twenty two-star passes meet Templars' star requirement but not China's.
			PassLevels(20, 2);
			Assert.True(Area.Type.Templars.WasLevelRequirementMet());
			Assert.True(Area.Type.Templars.WasStarRequirementMet());
			Assert.False(Area.Type.China.WasStarRequirementMet());
		}

		[Fact]
		public void TravellingToAVisitedZoneLoadsItsMap()
		{
			ToMenu();
			Zone.SetStoredInfo(Zone.Type.Zone2, 0);
			OpenMap();

			Map.TravelTo(Zone.Type.Zone2);
			Engine.Run(5);

			Assert.Equal("Map", Engine.ActiveSceneName);
			Assert.Equal(Zone.Type.Zone2, Zone.Active.type);
			// The zone travelled from is kept as the return target.
			Assert.Equal(Zone.Type.Zone1, Zone.ReturnTo);
			Assert.NotNull(Program.Find("Level 121"));
			Assert.Null(Program.Find("Level 1"));
		}

		[Fact]
		public void DraggingTheMapScrollsTheCamera()
		{
			ToMenu();
			OpenMap();
			float before = Camera.main.transform.position.y;

			// A 5-unit drag downward must raise the camera by more than 4 units.
			Program.Execute("drag 0 10 0 5");

			Assert.True(Camera.main.transform.position.y > before + 4f);
		}
	}
}
