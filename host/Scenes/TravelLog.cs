/*
 * Builds the TravelLog scene in code and registers the card assets it loads. Register hooks Build
 * to the scene name and creates one TravelLogCardSettings asset for the locked card and one for
 * each listed zone. Build assembles a horizontally scrolling carousel from a card prefab, wires
 * drag events and button sounds, then adds a cutscene manager and a loader for the map scene.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The scene "TravelLog", as its scene file would hold it.</summary>
	public static class TravelLogBuilder
	{
		public static void Register()
		{
			Engine.RegisterScene("TravelLog", Build);
			RegisterCard(TravelLog.CardType.Locked, "Locked", "Locked");
			// Each zone card is registered under the zone's enum name, shown with its display
			// name, and tied to the zone's map asset; the locked card has no map zone.
			foreach (Zone.Type zone in new[] { Zone.Type.Zone1, Zone.Type.Zone2, Zone.Type.Zone3, Zone.Type.Halloween, Zone.Type.Christmas })
				RegisterCard(TravelLog.CardType.Zone, zone.ToString(), zone.DisplayName(), MapZone.GetFromAsset(zone));
		}

		/// <summary>The asset "Travel Log Cards/name" (TravelLogCardSettings).</summary>
		static void RegisterCard(TravelLog.CardType type, string name, string displayName, MapZone mapZone = null)
		{
			var card = ScriptableObject.CreateInstance<TravelLogCardSettings>();
			card.name = name;
			card.type = type;
			card.displayName = displayName;
			card.mapZone = mapZone;
			card.sprite = Make.Sprite("Travel Card " + name);
			// For example, the locked card becomes "Travel Log Cards/Locked" with the sprite
			// "Travel Card Locked".
			Engine.RegisterAsset("Travel Log Cards/" + name, card);
		}

		static void Build()
		{
			Make.Camera();
			Transform canvas = Make.Canvas();
			Transform panel = Make.Add<RectTransform>("Travel Log", canvas);

			ScrollRect scroll = Make.Image("Scroll", panel).gameObject.AddComponent<ScrollRect>();
			((RectTransform)scroll.transform).sizeDelta = new Vector2(1080, 1400);
			// With vertical scrolling off, the carousel moves only sideways.
			scroll.vertical = false;
			scroll.content = Make.Add<RectTransform>("Content", scroll.transform);

			TravelLog travelLog = panel.gameObject.AddComponent<TravelLog>();
			travelLog.itemPrefab = CardPrefab();
			travelLog.cardTitle = Make.Text("Card Title", panel);
			travelLog.message = Make.Text("Message", panel);
			travelLog.travelButton = Make.Button("Travel", panel);
			travelLog.closeButton = Make.Button("Close", panel);
			// The carousel's lerp settings give size a range of 0.8 to 1 and image color a range
			// of 0.5 to 1.
			travelLog.lerpSettings = new[]
			{
				new CycleScrollLerp.LerpComponent { type = CycleScrollLerp.Type.Size, min = 0.8f, max = 1f },
				new CycleScrollLerp.LerpComponent { type = CycleScrollLerp.Type.ImageColor, min = 0.5f, max = 1f },
			};

			// The scroll tells the carousel when a drag begins and ends.
			EventTrigger trigger = scroll.gameObject.AddComponent<EventTrigger>();
			trigger.triggers.Add(Trigger(EventTriggerType.BeginDrag, travelLog.BeginDrag));
			trigger.triggers.Add(Trigger(EventTriggerType.EndDrag, travelLog.EndDrag));

			TravelLogAudio audio = Make.Add<TravelLogAudio>("Audio");
			audio.mixer = new AudioMixer();
			audio.bigButtonSound = Make.Sound("Big Button Sound", audio.transform);
			audio.smallButtonSound = Make.Sound("Small Button Sound", audio.transform);
			audio.closeButtonSound = Make.Sound("Close Button Sound", audio.transform);
			audio.music = Make.Sound("Music", audio.transform);
			// The sounds are added as extra click listeners, so they play beside whatever
			// TravelLog itself attaches to these buttons.
			travelLog.travelButton.onClick.AddListener(audio.PlayBigButton);
			travelLog.closeButton.onClick.AddListener(audio.PlayCloseButton);

			CutscenesBuilder.AddTravelLog(Make.Add<CutsceneManagerTravelLog>("Cutscene Manager"));

			Make.Loader<MapSceneLoader>(Make.Object("SceneLoader"), canvas);
		}

		/// <summary>One card of the carousel: the paths TravelLogCardSettings.InitializeItem looks up.</summary>
		static RectTransform CardPrefab()
		{
			RectTransform card = Make.Add<RectTransform>("Card");
			// A 700 by 1100 card, while the scroll view is 1080 by 1400.
			card.sizeDelta = new Vector2(700, 1100);
			Transform main = Make.Add<RectTransform>("Main", card);
			Make.Image("Background", main);
			Transform frames = Make.Object("Frames", main, false).AddComponent<RectTransform>();
			Make.Text("LevelsText", frames);
			Make.Text("Data", Make.Add<RectTransform>("StarsText", frames));
			Make.Image("Glow", card).gameObject.AddComponent<Animator>();
			// The card is registered as a prefab before it is returned, so itemPrefab refers to
			// the registered prefab.
			Engine.Prefab(card.gameObject);
			return card;
		}

		static EventTrigger.Entry Trigger(EventTriggerType id, UnityEngine.Events.UnityAction call)
		{
			var entry = new EventTrigger.Entry { eventID = id };
			// The event data is dropped so that parameterless methods such as BeginDrag and
			// EndDrag can serve as callbacks.
			entry.callback.AddListener(data => call());
			return entry;
		}

	}
}
