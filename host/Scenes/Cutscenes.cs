using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>What the scenes' cutscenes share: the dialogue windows and avatars loaded from Resources "Cutscene/Dialogue/...",
	/// the dialogue canvas under a scene's cutscene manager, and the dialogue scenario assets.</summary>
	public static class CutscenesBuilder
	{
		public static void Register()
		{
			Engine.Build(() =>
			{
				foreach (DialogueScenario.Type type in System.Enum.GetValues(typeof(DialogueScenario.Type)))
					Engine.RegisterAsset("Cutscene/Dialogue/Windows/" + type, Window(type.ToString()));
				foreach (DialogueAvatar.Speaker speaker in System.Enum.GetValues(typeof(DialogueAvatar.Speaker)))
				{
					DialogueAvatar avatar = ScriptableObject.CreateInstance<DialogueAvatar>();
					avatar.name = speaker.ToString();
					avatar.speaker = speaker;
					avatar.sprite = Make.Sprite(speaker.ToString());
					Engine.RegisterAsset("Cutscene/Dialogue/Avatars/" + speaker, avatar);
				}
			});
		}

		/// <summary>A dialogue window prefab, with its panel under it. Its controller: bool "Cutscene Dialogue" leads to "Shown",
		/// whose CutsceneDialogueIsShown behaviours set and clear "Cutscene Dialogue Is Shown" on entering and leaving it; triggers
		/// Disappear and Appear hide the window and show it again; closing, its clip ends with the event ResetText.</summary>
		static GameObject Window(string name)
		{
			GameObject go = Engine.Prefab(Make.Object(name + " Dialogue Window"));
			go.AddComponent<RectTransform>();
			Animator animator = go.AddComponent<Animator>();
			RectTransform panel = Make.Add<RectTransform>("Panel", go.transform);
			CutsceneDialogueWindow window = go.AddComponent<CutsceneDialogueWindow>();
			window.mainPanel = animator;
			window.avatarFlipper = Make.Add<RectTransform>("Avatar", panel);
			window.iconPlaceholder = Make.Image("Icon", window.avatarFlipper);
			window.titleText = Make.Text("Title", panel);
			window.dialogueText = Make.Text("Dialogue", panel);
			Presentation.AddState(animator, "Closed");
			Presentation.AddState(animator, "Shown");
			Presentation.AddState(animator, "Hidden");
			Presentation.AddState(animator, "Closing", 0.25f, "ResetText");
			Presentation.AddTransition(animator, "Closed", "Shown", "Cutscene Dialogue");
			Presentation.AddTransition(animator, "Shown", "Closing", "!Cutscene Dialogue");
			Presentation.AddTransition(animator, "Closing", "Closed", "end");
			Presentation.AddTransition(animator, "Shown", "Hidden", "Disappear");
			Presentation.AddTransition(animator, "Hidden", "Shown", "Appear");
			foreach (CutsceneDialogueIsShown.Timing timing in new[] { CutsceneDialogueIsShown.Timing.OnEnter, CutsceneDialogueIsShown.Timing.OnExit })
			{
				CutsceneDialogueIsShown shown = ScriptableObject.CreateInstance<CutsceneDialogueIsShown>();
				shown.timing = timing;
				Presentation.AddBehaviour(animator, shown, "Shown");
			}
			return go;
		}

		/// <summary>A portal's controller: triggers Appear and Disappear lead to their states, whose CharacterPortalBehaviour sets
		/// HasAppeared or HasDisappeared as the state is left at its clip's end.</summary>
		public static void Portal(Animator animator)
		{
			Presentation.AddState(animator, "Closed");
			foreach (CharacterPortalBehaviour.State state in new[] { CharacterPortalBehaviour.State.Appear, CharacterPortalBehaviour.State.Disappear })
			{
				Presentation.AddState(animator, state.ToString(), 0.5f);
				Presentation.AddTransition(animator, null, state.ToString(), state.ToString());
				Presentation.AddTransition(animator, state.ToString(), "Closed", "end");
				CharacterPortalBehaviour behaviour = ScriptableObject.CreateInstance<CharacterPortalBehaviour>();
				behaviour.state = state;
				Presentation.AddBehaviour(animator, behaviour, state.ToString());
			}
		}

		/// <summary>The canvas the dialogues open on: the first Canvas under the cutscene manager.</summary>
		public static Transform DialogueCanvas(CutsceneManager manager)
		{
			return Make.Add<Canvas>("Dialogue Canvas", manager.transform).transform;
		}

		/// <summary>A dialogue scenario asset: its lines, each (speaker, text, waits for an input event, hides the window).</summary>
		public static DialogueScenario Dialogue(string name, DialogueScenario.Type type, params (DialogueAvatar.Speaker speaker, string text, bool waitInput, bool hide)[] lines)
		{
			DialogueScenario dialogue = ScriptableObject.CreateInstance<DialogueScenario>();
			dialogue.name = name;
			dialogue.type = type;
			dialogue.scenario = System.Array.ConvertAll(lines, l => new DialogueScenario.Item { speaker = l.speaker, text = l.text, waitInput = l.waitInput, hide = l.hide });
			return dialogue;
		}

		/// <summary>The map's cutscenes under its cutscene manager: the character's walk to the next button after a pass; on a
		/// special map (Halloween, Christmas) the character's way in through the portal.</summary>
		public static void AddMap(CutsceneManager manager, RectTransform character, GameObject sceneUi, Zone.Type special)
		{
			GameObject portal = Make.Object("Player Portal", character, false);
			Portal(portal.AddComponent<Animator>());
			CutsceneMapWalkPlayer walk = Make.Add<CutsceneMapWalkPlayer>("Map Walk", manager.transform);
			walk.sceneUi = sceneUi;
			walk.playerPortal = portal;
			walk.gatePassDelays = new CutsceneMapWalkPlayer.GatePassDelay[0];
			walk.settings = new[] { new CutsceneMapWalkPlayer.Settings { name = "Walk After Pass", scene = SceneName.Map, timing = CutsceneOld.Timing.OnLevelPassed } };
			walk.cutsceneActors = new[] { new CutsceneOld.CutsceneActor { name = "Player", gameObject = character.gameObject, role = ActorOld.Role.MapWalkerPlayer, isInitiator = true } };
			if (special == Zone.Type.None)
				return;

			// The way in: from the portal up to the first button, on the special map's first entry (no level stored yet).
			CutsceneMapSpecialPortal enter = Make.Add<CutsceneMapSpecialPortal>("Special Portal", manager.transform);
			enter.sceneUi = sceneUi;
			enter.playerPortal = portal;
			Transform from = Make.Object("Portal From", enter.transform).transform;
			Transform to = Make.Object("Portal To", enter.transform).transform;
			to.localPosition = new Vector3(-2f, 2f, 0);
			enter.settings = new[]
			{
				new CutsceneMapSpecialPortal.Settings
				{
					name = special + " Enter", scene = special == Zone.Type.Halloween ? SceneName.HalloweenMap : SceneName.ChristmasMap, timing = CutsceneOld.Timing.OnSceneLoaded, level = 0,
					id = special == Zone.Type.Halloween ? CutsceneMapSpecialPortal.ID.HalloweenEnter : CutsceneMapSpecialPortal.ID.ChristmasEnter, from = from, to = to
				}
			};
			enter.cutsceneActors = new[] { new CutsceneOld.CutsceneActor { name = "Player", gameObject = character.gameObject, role = ActorOld.Role.SpecialMapPortalPlayer, isInitiator = true } };
		}

		/// <summary>The travel log's intro, played once on the Zone 2 card: the professor's lines over a blocked, darkened log.</summary>
		public static void AddTravelLog(CutsceneManager manager)
		{
			Transform canvas = DialogueCanvas(manager);
			CutsceneTravelLogIntroMain intro = Make.Add<CutsceneTravelLogIntroMain>("Travel Log Intro", manager.transform);
			intro.turnOffUi = false;
			intro.uiBlocker = Overlay("Intro Blocker", canvas);
			intro.bgDarken = Overlay("Intro Darken", canvas);
			intro.settings = new[]
			{
				new CutsceneTravelLogIntroMain.Settings
				{
					name = "Travel Log Intro", id = CutsceneTravelLogIntroMain.ID.TravelLogIntroMain,
					dialogue = Dialogue("Travel Log Intro", DialogueScenario.Type.ProfessorExplains, (DialogueAvatar.Speaker.Professor, "Your travel log: swipe to a zone and travel there.", false, false))
				}
			};
			intro.cutsceneActors = new[] { new CutsceneOld.CutsceneActor { name = "Travel Log", gameObject = Make.Object("Intro Controller", intro.transform), role = ActorOld.Role.TravelLogIntroMain, isInitiator = true } };
		}

		static CutsceneOld.CutsceneActor Actor(string name, GameObject go, ActorOld.Role role, bool initiator = false)
		{
			return new CutsceneOld.CutsceneActor { name = name, gameObject = go, role = role, isInitiator = initiator };
		}

		/// <summary>The regular map's stored cutscenes, ahead of the walk (the first that matches plays): after level 5 (Egypt's
		/// first trophy) the professor's trophy room intro, which shows the mansion button; the mansion intro's map part
		/// (never picked by its own check); and, as an area's last level is passed, the villain locking the next gate.</summary>
		public static void AddMapStored(CutsceneManager manager, Camera camera, GameObject sceneUi, GameObject mansionButton, GameObject levelDetailsClose)
		{
			Transform canvas = manager.GetComponentInChildren<Canvas>().transform;
			CutsceneTrophyRoomIntroMap trophies = Make.Add<CutsceneTrophyRoomIntroMap>("Trophy Room Intro", manager.transform);
			trophies.sceneUi = sceneUi;
			trophies.uiBlocker = Overlay("Trophy Room Intro Blocker", canvas);
			trophies.bgDarken = Overlay("Trophy Room Intro Darken", canvas);
			trophies.mansionButton = mansionButton;
			trophies.skipIntro = Make.Button("Skip Intro", canvas, trophies.SkipIntro);
			trophies.skipIntro.gameObject.SetActive(false);
			trophies.settings = new[]
			{
				new CutsceneTrophyRoomIntroMap.Settings
				{
					name = "Trophy Room Intro", scene = SceneName.Map, timing = CutsceneOld.Timing.OnLevelPassed, level = 5, id = CutsceneTrophyRoomIntroMap.ID.TrophyRoomIntroMap,
					dialogue = Dialogue("Trophy Room Intro Map", DialogueScenario.Type.ProfessorInforms,
						(DialogueAvatar.Speaker.Professor, "You found your first trophy!", false, false),
						(DialogueAvatar.Speaker.Professor, "Take it to the mansion.", false, false))
				}
			};
			trophies.cutsceneActors = new[] { Actor("Map", Make.Object("Intro Controller", trophies.transform), ActorOld.Role.TrophyRoomIntroMap, true) };

			CutsceneMansionIntroMap mansion = Make.Add<CutsceneMansionIntroMap>("Mansion Intro", manager.transform);
			mansion.sceneUi = sceneUi;
			mansion.uiBlocker = Overlay("Mansion Intro Blocker", canvas);
			mansion.bgDarken = Overlay("Mansion Intro Darken", canvas);
			mansion.mansionButton = mansionButton;
			mansion.skipIntro = Make.Button("Skip Mansion Intro", canvas, mansion.SkipIntro);
			mansion.skipIntro.gameObject.SetActive(false);
			mansion.settings = new[]
			{
				new CutsceneMansionIntroMap.Settings
				{
					name = "Mansion Intro", scene = SceneName.Map, timing = CutsceneOld.Timing.OnLevelPassed, level = 5, id = CutsceneMansionIntroMap.ID.MansionIntroMap,
					dialogue = Dialogue("Mansion Intro Map", DialogueScenario.Type.ProfessorInforms,
						(DialogueAvatar.Speaker.Professor, "The mansion is open to you now.", false, false),
						(DialogueAvatar.Speaker.Professor, "Go in and see your trophies.", false, false))
				}
			};
			mansion.cutsceneActors = new[] { Actor("Map", Make.Object("Intro Controller", mansion.transform), ActorOld.Role.MansionIntroMap, true) };

			// The villain and her portal; the effect she locks the gate with.
			CutsceneMapLockGate lockGate = Make.Add<CutsceneMapLockGate>("Lock Gate", manager.transform);
			lockGate.sceneUi = sceneUi;
			lockGate.cameraScrollSpeed = 0.5f;
			lockGate.levelDetailsCloseButton = levelDetailsClose;
			lockGate.lockGateEffectPrefab = Engine.Prefab(Make.Object("Lock Gate Effect"));
			Make.Add<ParticleSystem>("Sparks", lockGate.lockGateEffectPrefab.transform);
			GameObject villain = Make.Object("Villain", lockGate.transform);
			Make.Add<Animator>("Villain Animation", villain.transform);
			lockGate.villainPortal = Make.Object("Villain Portal", villain.transform, false);
			Portal(lockGate.villainPortal.AddComponent<Animator>());
			DialogueScenario threat = Dialogue("Lock Gate", DialogueScenario.Type.Talk, (DialogueAvatar.Speaker.Elza, "This gate stays shut!", false, false));
			// Passing the last level before an area gate (20, 40, ...) locks that gate (Templars, China, ...); the zone exits
			// (after levels 120 and 220) and the world's end (300) are no gates.
			lockGate.settings = new[] { 0, 1, 2, 3, 4, 6, 7, 8, 9, 11, 12, 13 }.Select(i => new CutsceneMapLockGate.Settings
			{
				name = (CutsceneMapLockGate.ID)i + "", scene = SceneName.Map, timing = CutsceneOld.Timing.OnLevelPassed, level = 20 * (i + 1), id = (CutsceneMapLockGate.ID)i, dialogue = threat
			}).ToArray();
			lockGate.cutsceneActors = new[] { Actor("Map Camera", camera.gameObject, ActorOld.Role.LockGateMapCamera, true), Actor("Villain", villain, ActorOld.Role.LockGateMapVillain) };
		}

		/// <summary>The mansion's intro, on the first visit after level 5: the trophy room button picked out, then its way back
		/// to the hall (and to the map); the dialogue starts once the trophy room shows Egypt's first trophy as already seen.</summary>
		public static void AddMansion(CutsceneManager manager, GameObject trophyRoomButton, GameObject trophyRoomExitButton, GameObject exitMansionButton)
		{
			Transform canvas = DialogueCanvas(manager);
			CutsceneMansionIntroMain intro = Make.Add<CutsceneMansionIntroMain>("Mansion Intro", manager.transform);
			intro.turnOffUi = false;
			intro.uiBlocker = Overlay("Intro Blocker", canvas);
			intro.bgDarken = Overlay("Intro Darken", canvas);
			intro.trophyRoomButton = trophyRoomButton;
			intro.trophyRoomExitButton = trophyRoomExitButton;
			intro.exitMansionButton = exitMansionButton;
			intro.inputEventHolders = new[]
			{
				new CutsceneOld.InputEventHolderItem { holder = trophyRoomButton, type = CutsceneInputEventHolder.Types.TrophyRoomButton },
				new CutsceneOld.InputEventHolderItem { holder = trophyRoomExitButton, type = CutsceneInputEventHolder.Types.TrophyBackToHall },
				new CutsceneOld.InputEventHolderItem { holder = exitMansionButton, type = CutsceneInputEventHolder.Types.ExitMansionButton },
			};
			intro.settings = new[]
			{
				new CutsceneMansionIntroMain.Settings
				{
					name = "Mansion Intro", scene = SceneName.Mansion, timing = CutsceneOld.Timing.OnSceneLoaded, level = 5, id = CutsceneMansionIntroMain.ID.MansionIntroMain,
					dialogue = Dialogue("Mansion Intro", DialogueScenario.Type.ProfessorExplains, (DialogueAvatar.Speaker.Professor, "Each trophy you find waits for you here.", false, false))
				}
			};
			intro.cutsceneActors = new[] { Actor("Mansion", Make.Object("Intro Controller", intro.transform), ActorOld.Role.MansionIntro, true) };
		}

		/// <summary>The trophy room's intro, on the first visit after level 5: the professor's lines once the statues are up.</summary>
		public static void AddTrophyRoom(CutsceneManager manager, GameObject exitButton)
		{
			Transform canvas = DialogueCanvas(manager);
			CutsceneTrophyRoomIntroMain intro = Make.Add<CutsceneTrophyRoomIntroMain>("Trophy Room Intro", manager.transform);
			intro.turnOffUi = false;
			intro.uiBlocker = Overlay("Intro Blocker", canvas);
			intro.bgDarken = Overlay("Intro Darken", canvas);
			intro.trophyRoomExitButton = exitButton;
			intro.settings = new[]
			{
				new CutsceneTrophyRoomIntroMain.Settings
				{
					name = "Trophy Room Intro", scene = SceneName.TrophyRoom, timing = CutsceneOld.Timing.OnSceneLoaded, level = 5, id = CutsceneTrophyRoomIntroMain.ID.TrophyRoomIntroMain,
					dialogue = Dialogue("Trophy Room Intro", DialogueScenario.Type.ProfessorExplains, (DialogueAvatar.Speaker.Professor, "Every trophy piece builds a statue.", false, false))
				}
			};
			intro.cutsceneActors = new[] { Actor("Trophy Room", Make.Object("Intro Controller", intro.transform), ActorOld.Role.TrophyRoomIntro, true) };
		}

		/// <summary>The map's zone exit (a balloon) reached at the end of a walk: the professor's lines, the balloon rising with the
		/// player, the screen fading to black and the travel to the next zone. The balloon is the zone exit gate itself.</summary>
		public static void AddZoneExit(CutsceneManager manager)
		{
			CutsceneMapZoneExitBalloon balloon = Make.Add<CutsceneMapZoneExitBalloon>("Zone Exit Balloon", manager.transform);
			balloon.turnOffUi = false;
			balloon.matchWidthCanvas = Make.Add<Canvas>("Match Width Canvas", manager.transform).gameObject;
			balloon.settings = new[]
			{
				new CutsceneMapZoneExitBalloon.Settings
				{
					name = "Zone 1 Exit", scene = SceneName.Map, timing = CutsceneOld.Timing.OnZoneExitReached, id = CutsceneMapZoneExitBalloon.ID.Zone1Exit,
					dialogue = Dialogue("Zone Exit", DialogueScenario.Type.Talk,
						(DialogueAvatar.Speaker.Professor, "All aboard the balloon!", false, true),
						(DialogueAvatar.Speaker.Professor, "Next stop: a new zone.", false, false))
				}
			};
			balloon.cutsceneActors = new[] { new CutsceneOld.CutsceneActor { name = "Balloon", role = ActorOld.Role.MapZoneExitBalloon, hookTo = CutsceneOld.ActorHook.ZoneExit, isInitiator = true } };
		}

		/// <summary>The world's end, once its last area is passed: the congratulations message, then the end popup, then the
		/// professor's word that no more levels are out yet.</summary>
		public static void AddWorldEnd(CutsceneManager manager, Button congratulations, Button endMessageClose)
		{
			CutsceneMapWorldEndNoMoreLevelsMessage message = Make.Add<CutsceneMapWorldEndNoMoreLevelsMessage>("World End Message", manager.transform);
			message.turnOffUi = false;
			message.congratulations = congratulations;
			message.reachedAllLevelsClose = endMessageClose;
			message.settings = new[] { new CutsceneMapWorldEndNoMoreLevelsMessage.Settings { name = "World End", scene = SceneName.Map, timing = CutsceneOld.Timing.OnLevelPassed, id = CutsceneMapWorldEndNoMoreLevelsMessage.ID.WorldEnd } };
			message.cutsceneActors = new[] { Actor("Map", Make.Object("Message Controller", message.transform), ActorOld.Role.WorldEndNoMoreLevelsMessage, true) };

			CutsceneMapWorldEndNoMoreLevelsDialogue dialogue = Make.Add<CutsceneMapWorldEndNoMoreLevelsDialogue>("World End Dialogue", manager.transform);
			dialogue.turnOffUi = false;
			dialogue.settings = new[]
			{
				new CutsceneMapWorldEndNoMoreLevelsDialogue.Settings
				{
					name = "World End", scene = SceneName.Map, timing = CutsceneOld.Timing.OnLevelPassed, id = CutsceneMapWorldEndNoMoreLevelsDialogue.ID.WorldEnd,
					dialogue = Dialogue("World End", DialogueScenario.Type.ProfessorInforms, (DialogueAvatar.Speaker.Professor, "That was the last level, for now.", false, false))
				}
			};
			dialogue.cutsceneActors = new[] { Actor("Map", Make.Object("Dialogue Controller", dialogue.transform), ActorOld.Role.WorldEndNoMoreLevelsDialogue, true) };
		}

		/// <summary>The Halloween edition's intro on a new player's first map: the professor's lines, then the Halloween portal
		/// (a pumpkin with fire, smoke, glow and its sign) lifted over the darkened map and pointed at.</summary>
		public static void AddHalloweenIntro(CutsceneManager manager, GameObject portal)
		{
			Transform canvas = manager.GetComponentInChildren<Canvas>().transform;
			portal.AddComponent<RectTransform>();
			Transform pumpkin = Make.Object("Pumpkin", portal.transform).transform;
			Make.Add<ParticleSystemRenderer>("Smoke", Make.Add<ParticleSystemRenderer>("Fire", pumpkin).transform);
			Make.Add<SpriteRenderer>("Pumpkin Background", pumpkin);
			Make.Add<SpriteRenderer>("Pumpkin Glow", pumpkin);
			Transform sign = Make.Object("Sign", portal.transform).transform;
			Make.Object("Sign Board", sign);
			Make.Add<SpriteRenderer>("Logo Image", Make.Object("Logo", Make.Object("Sign Front", sign).transform).transform);
			PortalGate gate = portal.AddComponent<PortalGate>();
			gate.hotspots = new Gate.Hotspots { hotspot = portal.transform, gateIndicator = Make.Object("Indicator", portal.transform).transform };

			CutsceneHalloweenIntro intro = Make.Add<CutsceneHalloweenIntro>("Halloween Intro", manager.transform);
			intro.turnOffUi = false;
			intro.uiBlocker = Overlay("Halloween Intro Blocker", canvas);
			intro.bgDarken = Overlay("Halloween Intro Darken", canvas);
			intro.portal = portal;
			intro.settings = new[]
			{
				new CutsceneHalloweenIntro.Settings
				{
					name = "Halloween Intro", scene = SceneName.Map, timing = CutsceneOld.Timing.OnSceneLoaded, level = 0, id = CutsceneHalloweenIntro.ID.HalloweenIntro,
					dialogue = Dialogue("Halloween Intro", DialogueScenario.Type.ProfessorInforms, (DialogueAvatar.Speaker.Professor, "A strange pumpkin portal has opened!", false, false))
				}
			};
			intro.cutsceneActors = new[] { Actor("Map", Make.Object("Intro Controller", intro.transform), ActorOld.Role.HalloweenIntro, true) };
		}

		/// <summary>An object of the dialogue canvas the tutorial shows or hides (blockers, darkening, tap overlays).</summary>
		public static GameObject Overlay(string name, Transform parent, bool active = false)
		{
			GameObject go = Make.Image(name, parent).gameObject;
			go.SetActive(active);
			return go;
		}
	}
}
