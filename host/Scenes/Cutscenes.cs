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

		/// <summary>A dialogue window prefab. Its panel's controller (absent here) would set "CutsceneDialogueIsShown" through the
		/// game's CutsceneDialogueIsShown behaviours: on entering its "Shown" state and on leaving it.</summary>
		static GameObject Window(string name)
		{
			GameObject go = Engine.Prefab(Make.Object(name + " Dialogue Window"));
			go.AddComponent<RectTransform>();
			Animator panel = Make.Add<Animator>("Panel", go.transform);
			CutsceneDialogueWindow window = go.AddComponent<CutsceneDialogueWindow>();
			window.mainPanel = panel;
			window.avatarFlipper = Make.Add<RectTransform>("Avatar", panel.transform);
			window.iconPlaceholder = Make.Image("Icon", window.avatarFlipper);
			window.titleText = Make.Text("Title", panel.transform);
			window.dialogueText = Make.Text("Dialogue", panel.transform);
			foreach (CutsceneDialogueIsShown.Timing timing in new[] { CutsceneDialogueIsShown.Timing.OnEnter, CutsceneDialogueIsShown.Timing.OnExit })
			{
				CutsceneDialogueIsShown shown = ScriptableObject.CreateInstance<CutsceneDialogueIsShown>();
				shown.timing = timing;
				Presentation.AddBehaviour(panel, shown, "Shown");
			}
			return go;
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
			portal.AddComponent<Animator>();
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

		/// <summary>An object of the dialogue canvas the tutorial shows or hides (blockers, darkening, tap overlays).</summary>
		public static GameObject Overlay(string name, Transform parent, bool active = false)
		{
			GameObject go = Make.Image(name, parent).gameObject;
			go.SetActive(active);
			return go;
		}
	}
}
