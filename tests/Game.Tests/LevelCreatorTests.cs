/*
 * Level-file tests run against a private copy of the game's level files. LevelFilesTest copies
 * every file from the real Resources/Levels folder into a fresh temporary Assets folder and points
 * GAME_ASSETS at it. It then starts the game and opens the requested scene, so saves and deletes
 * never reach the real files. LevelCreatorTests drives the "Level Creation" editor only through
 * Program.Execute commands and taps on grid squares. It then checks the saved files, the
 * play-tested "Game LC" scene or the editor's error text.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The level editors save level files, so each test edits a copy of Assets.</summary>
	public abstract class LevelFilesTest : GameTest
	{
		/// <summary>
		/// The parent of this folder has a new GUID name for each test, so Dispose can delete that
		/// parent and remove the whole copy.
		/// </summary>
		readonly string assets = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "Assets");

		/// <summary>
		/// GAME_ASSETS is set before StartGame, so the game that starts is already pointed at the
		/// copied folder.
		/// </summary>
		protected LevelFilesTest(string scene)
		{
			Directory.CreateDirectory(Path.Combine(assets, "Resources", "Levels"));
			foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", "Levels")))
				File.Copy(file, Path.Combine(assets, "Resources", "Levels", Path.GetFileName(file)));
			Environment.SetEnvironmentVariable("GAME_ASSETS", assets);
			StartGame();
			Program.Execute("scene " + scene);
		}

		/// <summary>
		/// The variable is cleared first and the base Dispose resets the engine. Only then is the
		/// copy deleted, so the temporary files go last.
		/// </summary>
		public override void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_ASSETS", null);
			base.Dispose();
			Directory.Delete(Path.GetDirectoryName(assets), true);
		}
	}

	public class LevelCreatorTests : LevelFilesTest
	{
		public LevelCreatorTests() : base("Level Creation")
		{
		}

		[Fact]
		public void LoadEditAndSaveKeepsTheNewItems()
		{
			// Level 1 is read before any edit as the baseline for the counts below. The edits are
			// saved as level 99, so this baseline stays on disk.
			Model.Level level = ApplicationManager.GetLevelEditor(1);
			int top = level.Height;
			Program.Execute("click Ground Palette/Regular");
			Program.Tap(new Vector2(1, top));
			Program.Execute("click Object Palette/Coin");
			Program.Tap(new Vector2(2, top));
			Program.Execute("click Object Palette/PatrollingEnemy");
			Program.Tap(new Vector2(3, top));
			Program.Execute("click Object Tab");
			Program.Execute("click Inspect");
			Program.Tap(new Vector2(3, top));
			// In the inspector, Value1 is the field that the check below reads back as the enemy's
			// style, 2.
			Program.Execute("type Value1 2");
			Program.Execute("click Confirm");
			Program.Execute("type AddQuest Kill Enemies");
			Program.Execute("type LevelNumber 99");
			Program.Execute("click Save");

			Model.Level saved = ApplicationManager.GetLevelEditor(99);
			Assert.Contains(saved.ground, g => g.Type == GroundType.Regular && g.location == new Coordinates(1, top));
			Assert.Contains(saved.objects, o => o.Type == SpawnableObjectType.Coin && o.location == new Coordinates(2, top));
			Assert.Equal(2, saved.objects.OfType<Model.PatrollingEnemy>().Single(e => e.location == new Coordinates(3, top)).style);
			// Only the coin and the enemy are new objects. The ground square goes to the ground
			// list, so the object count rises by exactly 2.
			Assert.Equal(level.objects.Length + 2, saved.objects.Length);
			// Both lists are sorted by type, so the order in which quests are saved does not
			// matter; only the extra KillEnemies entry must appear.
			Assert.Equal(level.quests.Select(q => q.Type).Append(QuestType.KillEnemies).OrderBy(t => t), saved.quests.Select(q => q.Type).OrderBy(t => t));
		}

		/// <summary>Level 999, new, on an undiggable floor (row 0, columns 0-5), with these palette items placed.</summary>
		static void NewLevel(params (string item, int x, int y)[] items)
		{
			// Loading a level number assumed to be unused gives an empty grid to build on; every
			// later tap adds to it.
			Program.Execute("type LevelNumber 999");
			Program.Execute("click Load");
			Program.Execute("click Ground Palette/Undestructable");
			for (int x = 0; x <= 5; x++)
				Program.Tap(new Vector2(x, 0));
			foreach (var (item, x, y) in items)
			{
				Program.Execute("click " + item);
				Program.Tap(new Vector2(x, y));
			}
		}

		/// <summary>The player at (0,1) turned to the right in the inspector.</summary>
		static void PlayerFacesRight()
		{
			Program.Execute("click Object Tab");
			Program.Execute("click Inspect");
			Program.Tap(new Vector2(0, 1));
			// Value1 1 on the player is read back in the game as toRight == 1.
			Program.Execute("type Value1 1");
			Program.Execute("click Confirm");
		}

		[Fact]
		public void ANewLevelIsPlayTestedAndTheEditorComesBack()
		{
			NewLevel(("Ground Palette/Regular", 2, 1), ("Object Palette/Player", 0, 1), ("Object Palette/LevelEnd", 5, 1));
			PlayerFacesRight();
			Program.Execute("click Play");
			Engine.Run(1);

			Assert.Equal("Game LC", SceneManager.GetActiveScene().name);
			// Seven ground squares are the six Undestructable floor squares from NewLevel plus the
			// Regular square at (2,1).
			Assert.Equal(7, Level.Instance.model.ground.Length);
			Assert.Equal(1, Level.Instance.model.objects.OfType<Model.Player>().Single().toRight);
			// The creator plays as level 1, but the tutorial's setting is the Game scene's.
			Assert.Null(CutsceneManager.Instance.ActiveCutscene);
			// Through the dug square to the gate: the won level returns to the editor.
			Program.Tap(new Vector2(2, 1));
			Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "Level Creation"));
		}

		[Fact]
		public void TheDynamitesInspectorDrawsItsRange()
		{
			NewLevel(("Object Palette/Dynamite", 2, 1));
			Program.Execute("click Object Tab");
			Program.Execute("click Inspect");
			Program.Tap(new Vector2(2, 1));
			Program.Execute("type Value1 2");
			Engine.Run(0.1f);

			// With range 2 at (2,1), the overlay two columns to the right on the same row exists,
			// but the square above that one has none.
			Assert.NotNull(GameObject.Find("Overlay(4, 1)"));
			Assert.Null(GameObject.Find("Overlay(4, 2)"));
		}

		[Fact]
		public void ALevelWithAScarabALoopholeAndDynamitePlaysWithEachBuilt()
		{
			NewLevel(("Ground Palette/Regular", 5, 1), ("Ground Palette/Loophole", 3, 1), ("Ground Palette/Dynamite", 4, 1),
				("Object Palette/Player", 0, 1), ("Object Palette/LevelEnd", 5, 2), ("Object Palette/Scarab", 2, 3), ("Object Palette/Dynamite", 4, 2));
			Program.Execute("click Play");
			Engine.Run(1);

			Assert.Equal("Game LC", SceneManager.GetActiveScene().name);
			// The Loophole square is built but is not diggable. The Dynamite ground square exists
			// as a separate square beside it.
			Assert.False(Level.Ground(3, 1).IsDigable);
			Assert.NotNull(Level.Ground(4, 1));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<Dynamite>());
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<ActiveObject>(), o => o.Type == SpawnableObjectType.Scarab);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<Player>());
		}

		[Fact]
		public void AHammerPickedUpInACreatorLevelIsCarriedAndSmashesFromItsStartDistance()
		{
			NewLevel(("Ground Palette/Regular", 4, 3), ("Ground Palette/ThorsHammer", 3, 1), ("Object Palette/PickUpHammer", 1, 1),
				("Object Palette/Player", 0, 1), ("Object Palette/LevelEnd", 5, 1));
			PlayerFacesRight();
			Program.Execute("click Play");

			Assert.True(RunUntil(() => Player.instance != null && Player.instance.Carrying.ItemIs(Accessory.Type.Hammer)));
			// The ground is first seen 1.5 away: the player walks up to 1 away (the start distance), then the smash eases in.
			Assert.True(RunUntil(() => Player.instance.GroundSmashingComponent.IsGrounded));
			// The ThorsHammer ground is at column 3, so this is the player's distance from it. For
			// example, x = 2.1 gives 0.9, inside the 0.8 to 1 window.
			Assert.InRange(3 - Player.instance.transform.position.x, 0.8f, 1f);
		}

		[Fact]
		public void ALevelWithoutPlayerShowsTheErrorsAndIsNotPlayed()
		{
			// The file text is read first to prove that a refused play test does not save level 1.
			string before = File.ReadAllText(LevelCreator.GetPath(1));
			Coordinates player = ApplicationManager.GetLevelEditor(1).objects.OfType<Model.Player>().Single().location;
			Program.Execute("click Object Tab");
			// On the Object Tab, a right click on the player's square removes the player from the
			// level.
			Program.Execute("rightclick " + player.x + " " + player.y);
			Program.Execute("click Play");

			Assert.Equal("Level Creation", SceneManager.GetActiveScene().name);
			Assert.Contains("Missing Player Character", Program.Screen());
			Assert.Equal(before, File.ReadAllText(LevelCreator.GetPath(1)));
		}

		[Fact]
		public void TwoBridgesOnARowEachBetweenAnchorsShowNoBridgeError()
		{
			NewLevel(("Ground Palette/Undestructable", 0, 1), ("Ground Palette/SuspendedBridge", 1, 1), ("Ground Palette/SuspendedBridge", 2, 1),
				("Ground Palette/Undestructable", 3, 1), ("Ground Palette/SuspendedBridge", 4, 1), ("Ground Palette/SuspendedBridge", 5, 1));
			// No player is placed, so "Missing Player Character" shows that the checks ran, while
			// the bridge error is expected to stay absent.
			Program.Execute("click Play");

			string screen = Program.Screen();
			Assert.Contains("Missing Player Character", screen);
			Assert.DoesNotContain("Bridge missing", screen);
		}

		[Fact]
		public void RightClickRemovesAGroundFromTheSavedLevel()
		{
			Model.Level level = ApplicationManager.GetLevelEditor(1);
			// The first Regular square is picked. A right click on the Ground Tab removes it, and
			// saving as level 1 overwrites the copy's file, so the saved ground list is exactly
			// one shorter.
			Coordinates regular = level.ground.First(g => g.Type == GroundType.Regular).location;
			Program.Execute("click Ground Tab");
			Program.Execute("rightclick " + regular.x + " " + regular.y);
			Program.Execute("type LevelNumber 1");
			Program.Execute("click Save");

			Model.Level saved = ApplicationManager.GetLevelEditor(1);
			Assert.DoesNotContain(saved.ground, g => g.location == regular);
			Assert.Equal(level.ground.Length - 1, saved.ground.Length);
		}
	}
}
