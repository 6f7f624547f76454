/*
 * Builds the "Game" scene as objects in code. Register records the game assets and the cutscene
 * assets, then registers Build as the builder for the scene named "Game". Build creates the
 * managers, a Level drawn with Egypt's graphics set, the audio sources, the canvas with its HUD,
 * power ups, settings, quest panel and popups, and finally the player controller and camera.
 * Private helpers each build one panel and either return it or wire it into UIManager,
 * GameReferences or the cutscene manager. The canvas Animator kept in GameReferences.uiAnimator is
 * shared by the quest stars, the quests popup and the power up introductions, so its "Idle" state
 * has to exist before the helpers that add transitions back to it.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The scene "Game", as its scene file would hold it.</summary>
	public static class GameBuilder
	{
		public static void Register()
		{
			// The game assets and cutscene assets are registered before the scene builder; Build
			// reads GameAssets' prefabs and loads a graphics set from Resources.
			GameAssets.Register();
			CutscenesBuilder.Register();
			Engine.RegisterScene("Game", Build);
		}

		/// <summary>The Level with its parts and prefabs, drawn with the graphics given (ApplicationManager sets the level's own on load).</summary>
		internal static Level AddLevel(GraphicsSet graphics)
		{
			Level level = Make.Add<Level>("Level");
			// Each part is created by name and then looked up by that same name below, so renaming
			// one here without changing the matching Find leaves that Level field null.
			foreach (string part in new[] { "Grounds", "Objects", "Ground Holes", "Front Misc Images", "Static Misc Images", "Special Ground" })
				Make.Object(part, level.transform);
			level.groundHolesParent = level.transform.Find("Ground Holes");
			level.frontMiscImagesParent = level.transform.Find("Front Misc Images");
			level.staticMiscImagesParent = level.transform.Find("Static Misc Images");
			level.specialGround = level.transform.Find("Special Ground");
			level.groundRenderer = Make.Add<SpriteRenderer>("Ground Renderer", level.transform);
			// Every level shares the prefab list and the hole and playtime score prefabs from
			// GameAssets, whatever area is played.
			level.prefabs = GameAssets.AllPrefabs;
			level.groundHolePrefab = GameAssets.HolePrefab;
			level.playtimeScorePrefab = GameAssets.PlaytimeScorePrefab;
			level.graphicsSet = graphics;
			return level;
		}

		/// <summary>
		/// Adds each object of the scene in turn. Later steps rely on earlier ones: the canvas
		/// animator exists before any states are added to it, and UIManager exists before its
		/// buttons are wired.
		/// </summary>
		internal static void Build()
		{
			GameReferences references = Make.Add<GameReferences>("Game References");
			Make.Add<GameManager>("Game Manager");

			// Loads the Resources asset "Graphic Sets/Egypt", since Area.Type.Egypt is turned into
			// text when the path is joined.
			Level level = AddLevel(Resources.Load<GraphicsSet>("Graphic Sets/" + Area.Type.Egypt));

			Make.Add<PetManager>("Pet Manager").pets = GameAssets.Pets;
			Make.Add<TimeTracker>("Time Tracker");
			Make.Add<UnityStopwatch>("Stopwatch");
			CutsceneManagerGame cutscenes = Make.Add<CutsceneManagerGame>("Cutscene Manager");
			Make.Add<GameTutorialManager>("Game Tutorial Manager");
			// The hint button made below calls this system's ActivateHintSystem, and the prefab is
			// set here so the system can place its indicator.
			HintSystem hints = Make.Add<HintSystem>("Hint System");
			hints.hintIndicatorPrefab = GameAssets.HintIndicatorPrefab;
			Audio();

			Transform canvas = Make.Canvas();
			references.uiAnimator = canvas.gameObject.AddComponent<Animator>();
			// A quest's star flies in on its trigger; the first one's state tells the tutorial as it ends.
			Presentation.AddState(references.uiAnimator, "Idle");
			// For n from 1 to 3 this makes "Quest Star n", reached from any state by the trigger
			// of that same name, lasting 1 second and going back to "Idle" when its clip ends.
			for (int n = 1; n <= 3; n++)
			{
				Presentation.AddState(references.uiAnimator, "Quest Star " + n, 1f);
				Presentation.AddTransition(references.uiAnimator, null, "Quest Star " + n, "Quest Star " + n);
				Presentation.AddTransition(references.uiAnimator, "Quest Star " + n, "Idle", "end");
			}
			// Only the first star's state carries the behaviour; stars 2 and 3 play without it.
			Presentation.AddBehaviour(references.uiAnimator, ScriptableObject.CreateInstance<QuestStarCollectedBehaviour>(), "Quest Star 1");
			ShopBuilder.Add(canvas);
			UIManager ui = canvas.gameObject.AddComponent<UIManager>();
			ui.scoreText = Make.Text("Score", canvas, "0");
			ui.stars = new[] { Make.Image("Star 1", canvas).gameObject, Make.Image("Star 2", canvas).gameObject, Make.Image("Star 3", canvas).gameObject };
			ui.skipButton = Make.Button("Skip", canvas).gameObject;

			Button hint = Make.Button("Hint", canvas, hints.ActivateHintSystem);
			references.HintsAnimator = hint.gameObject.AddComponent<Animator>();
			// Power ups: the time stop button, and the bomb dragged from its button onto the ground.
			PressForTimeStop timeStop = Make.Add<PressForTimeStop>("Time Stop Power Up", canvas);
			timeStop.timeStopGraphics = Make.Object("Time Stop Graphics", canvas, false);
			Make.Button("Time Stop", timeStop.transform, timeStop.OnClick);
			DragForBomb bomb = Make.Add<DragForBomb>("Bomb", canvas);
			bomb.gameObject.AddComponent<EventTrigger>();
			// The radius marker is created with no parent, outside the canvas, and starts
			// inactive.
			bomb.bombRadiusUI = Make.Object("Bomb Radius", null, false).transform;
			bomb.bombEffect = GameAssets.DigEffectPrefab;

			GameSideBars sideBars = canvas.gameObject.AddComponent<GameSideBars>();
			sideBars.hintsNumber = Make.Object("Hints Number", hint.transform);
			sideBars.hintsNumberText = Make.Text("Hints Count", sideBars.hintsNumber.transform);
			sideBars.timeStopsNumber = Make.Object("Time Stops Number", canvas);
			sideBars.timeStopsNumberText = Make.Text("Time Stops Count", sideBars.timeStopsNumber.transform);
			Quantities quantities = Make.Add<Quantities>("Quantities", canvas);
			quantities.gameObject.AddComponent<Animator>();
			quantities.goldBarsQuantity = Make.Text("Gold Bars", quantities.transform);
			quantities.hintsQuantity = Make.Text("Hints", quantities.transform);
			quantities.timeStopsQuantity = Make.Text("Time Stops", quantities.transform);

			// Settings returns the settings toggle's GameObject, and that is what UIManager keeps
			// as its settings button.
			ui.settingsButton = Settings(canvas, ui);

			// The quests panel the ui animator opens after the scroll; its button starts the game.
			ui.questsMenu = Quests(canvas);
			// Ties the quests panel to the animator parameter named in
			// Strings.AnimatorParameters.Quests.
			Make.Popups(references.uiAnimator, (Strings.AnimatorParameters.Quests, ui.questsMenu));
			// The "Start Digging" button is a child of the quests panel and closes it. The same
			// button goes to the tutorial as the quest log's close button, together with the
			// "Quest Log" button that opens the panel.
			Button closeQuests = Make.Button("Start Digging", ui.questsMenu.transform, ui.CloseQuestsMenu);
			Tutorial(cutscenes, Make.Button("Quest Log", canvas, ui.OpenQuestsMenuClick), closeQuests);
			// Runs after the "Idle" state is added, because the introductions' transitions lead
			// back to it.
			PowerUpIntroductions(canvas, references.uiAnimator, ui);

			references.loading = Make.Object("Loading", canvas, false);
			references.noInternet = MenuBuilder.AddNoInternet(canvas);
			references.boostShop = Make.Object("Boost Shop", canvas, false);
			references.credits = MenuBuilder.AddCredits(canvas);
			// The death cloud, the ground end fall effect, the bomb effect and the player's dig
			// effect all use the dig effect prefab.
			references.deathCloudEffect = GameAssets.DigEffectPrefab;
			references.groundEndFallEffect = GameAssets.DigEffectPrefab;

			ui.levelSuccess = LevelPassed(canvas, ui);
			// The search includes inactive objects because LevelPassed deactivates its panel
			// before returning, and the leaderboard lies under it.
			ui.levelSuccessLeaderboard = ui.levelSuccess.GetComponentInChildren<FriendsLeaderboard>(true).gameObject;
			ui.trophyFoundPopup = TrophyFound(canvas, ui);
			LevelFailed(canvas);

			references.fadeEffect = Make.Image("Fade", canvas).gameObject;

			// Leaving for the map loads the map's area resources first.
			Make.Loader<MapSceneLoader>(canvas.gameObject, canvas);

			Make.Add<PlayerController>("Player Controller").digEffect = GameAssets.DigEffectPrefab;
			// The camera's shake amplitude is 0.05 on each axis.
			GameCamera camera = Make.Camera(5.5f, new Vector3(2.5f, 0)).gameObject.AddComponent<GameCamera>();
			camera.maxShakeAmplitude = new Vector2(0.05f, 0.05f);
			camera.shakeSpeed = 1f;
			references.camera = camera;
		}

		/// <summary>The tutorial cutscene of level 1 under the cutscene manager: its dialogue, the hand hint, the overlays
		/// of its dialogue canvas and the quest log buttons it locks; its controller actor gates the digs.</summary>
		static void Tutorial(CutsceneManagerGame cutscenes, Button questLog, Button closeQuests)
		{
			// DialogueCanvas adds a new Canvas under the manager on every call, so the tutorial's
			// overlays get a canvas of their own.
			Transform dialogueCanvas = CutscenesBuilder.DialogueCanvas(cutscenes);
			CutsceneGameTutorial tutorial = Make.Add<CutsceneGameTutorial>("Game Tutorial", cutscenes.transform);
			tutorial.turnOffUi = false;
			tutorial.hand = Engine.Prefab(Make.Object("Tutorial Hand"));
			tutorial.hand.AddComponent<Animator>();
			tutorial.regularQuestLog = questLog;
			tutorial.regularQuestLogClose = closeQuests;
			// Height and width matching both point at the same dialogue canvas, but each has its
			// own blocker and darkening overlay, all built inactive.
			tutorial.canvasElements = new CutsceneOld.CanvasElements
			{
				height = new CutsceneOld.CanvasElements.MatchDimension { canvas = dialogueCanvas.gameObject, blocker = CutscenesBuilder.Overlay("Height Blocker", dialogueCanvas), darken = CutscenesBuilder.Overlay("Height Darken", dialogueCanvas) },
				width = new CutsceneOld.CanvasElements.MatchDimension { canvas = dialogueCanvas.gameObject, blocker = CutscenesBuilder.Overlay("Width Blocker", dialogueCanvas), darken = CutscenesBuilder.Overlay("Width Darken", dialogueCanvas) },
			};
			// The open and close log events are held by invisible overlays on the dialogue canvas,
			// not by the quest log buttons themselves.
			tutorial.inputEventHolders = new[]
			{
				new CutsceneOld.InputEventHolderItem { holder = CutscenesBuilder.Overlay("Open Log", dialogueCanvas), type = CutsceneInputEventHolder.Types.OpenLog },
				new CutsceneOld.InputEventHolderItem { holder = CutscenesBuilder.Overlay("Close Log", dialogueCanvas), type = CutsceneInputEventHolder.Types.CloseLog },
			};
			tutorial.cutsceneActors = new[]
			{
				new CutsceneOld.CutsceneActor { name = "Controller", gameObject = Make.Object("Tutorial Controller", tutorial.transform), role = ActorOld.Role.GameTutorialLevel1Controller, isInitiator = true },
			};
			// The controller moves on when the dialogue reaches lines 0, 2, 5, 7, 9 and 11, and frees the lines that wait for its events.
			var professor = DialogueAvatar.Speaker.Professor;
			tutorial.settings = new[]
			{
				new CutsceneGameTutorial.Settings
				{
					// This entry applies to the Game scene on load, with level 1 set.
					name = "Level 1 Tutorial", scene = SceneName.Game, timing = CutsceneOld.Timing.OnSceneLoaded, level = 1, id = CutsceneGameTutorial.ID.Level1,
					dialogue = CutscenesBuilder.Dialogue("Game Tutorial Level 1", DialogueScenario.Type.ProfessorExplains,
						(professor, "Tap the ground beside you to dig it.", false, false),
						(professor, "Dig down and drop one square.", true, false),
						(professor, "Ladders take you up and down.", false, false),
						(professor, "Stand beside the falling block.", true, false),
						(professor, "Dig under it to let it fall.", true, false),
						(professor, "Gas ahead: stop here.", false, false),
						(professor, "Dig to disable the trap.", true, false),
						(professor, "You earned a quest star.", false, false),
						(professor, "Open the quest log.", false, false),
						(professor, "Close the quest log and go on.", false, true),
						(professor, "An enemy waits below.", false, false),
						(professor, "Drop a block on it.", true, false),
						(professor, "Well done: on to the gate.", false, false))
				}
			};
		}

		/// <summary>The game's sounds: one source for each of GameAudio's source fields, and the music kept across loads.</summary>
		static void Audio()
		{
			GameAudio audio = Make.Add<GameAudio>("Game Audio");
			audio.mixer = new AudioMixer();
			// Reflection walks GameAudio's public fields. Each field typed AudioSource gets a
			// child source named after the field, so a new source field is filled with no change
			// here.
			foreach (FieldInfo field in typeof(GameAudio).GetFields())
				if (field.FieldType == typeof(AudioSource))
					field.SetValue(audio, Make.Add<AudioSource>(field.Name, audio.transform));
			// The dig and stone fall clip arrays each hold one clip.
			audio.digClips = new[] { new AudioClip() };
			audio.stoneFallClips = new[] { new AudioClip() };
		}

		static GameObject Settings(Transform canvas, UIManager ui)
		{
			SettingsUIManager settings = Make.Add<SettingsUIManager>("Settings Menu", canvas);
			settings.settingsToggle = Make.Toggle("Settings", settings.transform);
			// The suboptions start hidden under the toggle, and the music, sound and menu buttons
			// are all placed inside them.
			settings.settingsSuboptions = Make.Object("Suboptions", settings.transform, false);
			MenuBuilder.SettingsAnimator(settings);
			settings.musicToggle = Make.Toggle("Music", settings.settingsSuboptions.transform);
			settings.soundToggle = Make.Toggle("Sound", settings.settingsSuboptions.transform);
			Make.Button("Credits", settings.settingsSuboptions.transform, settings.OpenCredits);
			// The Disconnect button is given no listener here; only the field refers to it.
			settings.disconnectFromFacebookButton = Make.Button("Disconnect", settings.settingsSuboptions.transform);
			settings.returnToMapButton = Make.Button("Return To Map", settings.settingsSuboptions.transform, settings.GoToMap).gameObject;
			settings.returnToMenuButton = Make.Button("Return To Menu", settings.settingsSuboptions.transform, settings.GoToMenu).gameObject;
			Make.Button("Restart", settings.settingsSuboptions.transform, settings.RestartLevel);
			return settings.settingsToggle.gameObject;
		}

		/// <summary>The quests panel: its title, the trophy panel and a row (star, icon, count, text) for each quest of the level played.</summary>
		static GameObject Quests(Transform canvas)
		{
			QuestsPopup quests = Make.Object("Quests", canvas, false).AddComponent<QuestsPopup>();
			quests.title = Make.Text("Quests Title", quests.transform);
			quests.trophiesPanel = Make.Object("Trophies", quests.transform);
			// The row count comes from the quests of the level ApplicationManager holds when the
			// scene is built, and is 0 if there is no manager, no current level or no quest list.
			// For example, a level with 3 quests gives rows "Quest 1" to "Quest 3".
			int rows = ApplicationManager.Instance?.CurrentLevel?.quests?.Length ?? 0;
			quests.uiItems = new QuestsPopup.QuestUIItem[rows];
			for (int i = 0; i < rows; i++)
			{
				Transform row = Make.Object("Quest " + (i + 1), quests.transform).transform;
				quests.uiItems[i] = new QuestsPopup.QuestUIItem
				{
					star = Make.Image("Quest Star", row).gameObject,
					questImage = Make.Image("Quest Icon", row),
					countText = Make.Text("Quest Count", row),
					questText = Make.Text("Quest Text", row)
				};
				// The quest icon also gets its own RectTransform.
				quests.uiItems[i].questImage.gameObject.AddComponent<RectTransform>();
			}
			return quests.gameObject;
		}

		static GameObject LevelPassed(Transform canvas, UIManager ui)
		{
			LevelPassed passed = Make.Add<LevelPassed>("Level Passed", canvas);
			passed.gameObject.AddComponent<Animator>();
			passed.score = Make.Text("Passed Score", passed.transform);
			passed.nextButton = Make.Button("Next", passed.transform, passed.PlayNextLevel);
			passed.nextButtonText = Make.Text("Next Text", passed.nextButton.transform, "Next").gameObject;
			// Close hides the popup through UIManager, Next plays the following level and Replay
			// plays this one again.
			passed.closeButton = Make.Button("Close", passed.transform, ui.CloseLevelPassedPopup);
			Make.Button("Replay", passed.transform, passed.ReplayThisLevel);
			passed.energyTab = Make.Object("Energy", passed.transform);
			passed.currentEnergy = Make.Text("Current Energy", passed.energyTab.transform);
			passed.previousEnergy = Make.Text("Previous Energy", passed.energyTab.transform);

			FriendsLeaderboard board = Make.Add<FriendsLeaderboard>("Friends Leaderboard", passed.transform);
			board.leaderboard = Make.Object("Leaderboard", board.transform);
			board.cellContent = Make.Add<RectTransform>("Cells", board.leaderboard.transform);
			// The cell prefabs are plain GameObjects registered as prefabs, for the leaderboard to
			// instantiate under "Cells".
			board.cellPrefab = Engine.Prefab(new GameObject("Leaderboard Cell"));
			board.inviteFriendsCellPrefab = Engine.Prefab(new GameObject("Invite Friends Cell"));
			board.sendGiftsButton = Make.Button("Send Gifts", board.leaderboard.transform, board.SendGiftsToAllFriends);
			board.connectToFacebook = Make.Object("Connect To Facebook", board.transform);
			board.connectToFacebookText = Make.Text("Connect Text", board.connectToFacebook.transform);
			Make.Button("Connect", board.connectToFacebook.transform, passed.ConnectToFacebook);
			// The unavailable notice starts hidden; the connect section and the leaderboard start
			// active under the panel.
			board.temporarilyUnavailable = Make.Object("Temporarily Unavailable", board.transform, false);

			// The panel is deactivated only after all its children are built, so it starts hidden.
			passed.gameObject.SetActive(false);
			return passed.gameObject;
		}

		/// <summary>The power ups' introductions, shown while the ui animator's int "Introduce Power Up" is 1 (the hint's) or
		/// 2 (the time stop's); their button starts the game.</summary>
		static void PowerUpIntroductions(Transform canvas, Animator animator, UIManager ui)
		{
			// Each pair holds an introduction's name and the value of "Introduce Power Up" that
			// shows it.
			foreach ((string name, int page) in new[] { ("Hint Introduction", 1), ("Time Stop Introduction", 2) })
			{
				GameObject introduction = Make.Object(name, canvas, false);
				Make.Text("Introduction Title", introduction.transform, name);
				Make.Button("Continue", introduction.transform, ui.ClosePowerUpIntroduction);
				var shown = ScriptableObject.CreateInstance<Make.ShownInState>();
				shown.panel = introduction;
				Presentation.AddState(animator, name);
				// The introduction is entered from any state when the int equals its page. For
				// example, setting it to 2 enters "Time Stop Introduction", and setting it back to
				// 0 returns to "Idle".
				Presentation.AddTransition(animator, null, name, "Introduce Power Up==" + page);
				Presentation.AddTransition(animator, name, "Idle", "Introduce Power Up==0");
				// The state's behaviour is given the introduction's panel, which was created
				// inactive.
				Presentation.AddBehaviour(animator, shown, name);
			}
		}

		/// <summary>The trophy found popup: the found trophy's statue name; its close button hides it and leaves the level.</summary>
		static GameObject TrophyFound(Transform canvas, UIManager ui)
		{
			TrophyFoundPopup popup = Make.Add<TrophyFoundPopup>("Trophy Found", canvas);
			Make.PopupAnimator(popup.gameObject);
			popup.nameField = Make.Text("Statue Name", popup.transform);
			Animator animator = popup.GetComponent<Animator>();
			// Clicking runs two listeners in order: the first sets the Hide trigger on the
			// animator fetched above, and the second is UIManager's delayed level exit.
			Make.Button("CloseTrophyFound", popup.transform, () => animator.SetTrigger(Strings.AnimatorParameters.Hide)).onClick.AddListener(ui.HandleLevelExitDelayed);
			popup.gameObject.SetActive(false);
			return popup.gameObject;
		}

		static void LevelFailed(Transform canvas)
		{
			LevelFailed failed = Make.Add<LevelFailed>("Level Failed", canvas);
			failed.title = Make.Text("Failed Title", failed.transform);
			failed.loading = Make.Object("Failed Loading", failed.transform, false);
			Make.Button("Try Again", failed.transform, failed.RestartLevel);
			// The failed panel is built hidden, and its Try Again button restarts the level.
			failed.gameObject.SetActive(false);
		}
	}
}
