/*
 * Builds the map scenes and the map's per-zone assets in code, object by object, through the
 * Engine and Make helpers. Register gives the engine three scene builders, one per map variant. It
 * also queues a build step that registers, for each zone in the Zones table, a MapZone asset, and
 * for each of that zone's areas an area prefab plus a MapAreaResource that wraps it. AreaPrefab
 * lays out one area's level buttons, gate, zone exit and hotspots, and stacks areas by their index
 * in the zone. Build assembles the scene itself: camera, map canvas, UI canvas, popups, cutscenes,
 * audio and loader. Its special argument decides which portals and cutscenes each variant gets.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The scene "Map", as its scene file would hold it, with the map zones and the area prefabs it loads.</summary>
	public static class MapBuilder
	{
		// The regular zones and their areas, in map order.
		static readonly (Zone.Type zone, Area.Type[] areas)[] Zones =
		{
			(Zone.Type.Zone1, new[] { Area.Type.Egypt, Area.Type.Templars, Area.Type.China, Area.Type.Aztec, Area.Type.Pompeii, Area.Type.Champa }),
			(Zone.Type.Zone2, new[] { Area.Type.Goldmine, Area.Type.Vikings, Area.Type.Jurassic, Area.Type.IceAge, Area.Type.Atlantis }),
			(Zone.Type.Zone3, new[] { Area.Type.Tortuga, Area.Type.Africa, Area.Type.Babylon, Area.Type.Celtic, Area.Type.RapaNui }),
			// The special maps' zones: one area each, with no entrance or exit portal.
			(Zone.Type.Halloween, new[] { Area.Type.Halloween }),
			(Zone.Type.Christmas, new[] { Area.Type.Christmas }),
		};

		// Height of one area on the map, in world units; its buttons climb two units apart.
		const float AreaHeight = 44f;

		/// <summary>
		/// Hands over only the builders. Each map variant runs the same Build, and only the zone
		/// passed differs: None means the regular map, which gets the Halloween and Christmas
		/// portal buttons.
		/// </summary>
		public static void Register()
		{
			Engine.RegisterScene("Map", () => Build(Zone.Type.None));
			// The special maps are the map scene with its portals in and out.
			Engine.RegisterScene("Halloween Map", () => Build(Zone.Type.Halloween));
			Engine.RegisterScene("Christmas Map", () => Build(Zone.Type.Christmas));
			// Zone assets are made inside the engine's build step, not here. Each zone's areas
			// keep the order of the Zones table, which sets each area's index and so its height on
			// the map.
			Engine.Build(() =>
			{
				foreach (var (zone, areas) in Zones)
				{
					// One MapZone per table row, registered as "Map Zones/" plus the zone name,
					// e.g. "Map Zones/Zone2". Its areas field is assigned the table's own array.
					MapZone mapZone = ScriptableObject.CreateInstance<MapZone>();
					mapZone.name = zone.ToString();
					mapZone.type = zone;
					mapZone.areas = areas;
					Engine.RegisterAsset("Map Zones/" + zone, mapZone);
					for (int i = 0; i < areas.Length; i++)
					{
						// Only regular zones get portals. The first area gets a zone entrance
						// except in Zone1, and the last area gets an exit except in Zone3. E.g.
						// Zone2 has five areas: Goldmine (index 0) gets an entrance, and Atlantis
						// (index 4) gets an exit to zone + 1, the next value of the enum.
						bool regular = !zone.IsSpecial();
						GameObject prefab = AreaPrefab(areas[i], i, regular && i == 0 && zone != Zone.Type.Zone1, regular && i == areas.Length - 1 && zone != Zone.Type.Zone3 ? zone + 1 : Zone.Type.None);
						MapAreaResource resource = ScriptableObject.CreateInstance<MapAreaResource>();
						resource.name = "AreaPrefab" + areas[i];
						resource.prefab = prefab;
						// Each area is registered twice: the prefab under its area name, and its
						// wrapper under "AreaPrefab" plus the area name, matching the wrapper's
						// own name. E.g. "Map Zones/Zone3/Tortuga" and "Map
						// Zones/Zone3/AreaPrefabTortuga".
						Engine.RegisterAsset("Map Zones/" + zone + "/" + areas[i], prefab);
						Engine.RegisterAsset("Map Zones/" + zone + "/AreaPrefab" + areas[i], resource);
					}
				}
			});
		}

		/// <summary>One area of a zone: its level buttons in level order, the gate at its foot (or the zone's entrance),
		/// the zone exit after the zone's last area, and the hotspot the camera may not scroll above.</summary>
		static GameObject AreaPrefab(Area.Type area, int index, bool entrance, Zone.Type exitTo)
		{
			GameObject go = Engine.Prefab(Make.Object(area.ToString()));
			RectTransform rt = go.AddComponent<RectTransform>();
			// Areas stack by index, 44 units apart, so each starts where the one below ends: index
			// 2 sits at y 88.
			rt.anchoredPosition = new Vector2(0, index * AreaHeight);
			Transform maxY = Make.Object("Max Camera Y", go.transform).transform;
			// The camera limit sits 2 units below the area's top, at local y 42.
			maxY.localPosition = new Vector3(0, AreaHeight - 2f, 0);
			Transform buttons = Make.Object("Buttons", go.transform).transform;
			int[] range = Area.LevelRange(area);
			// Buttons cover every integer from the range's smallest to its largest value, so the
			// order of the array LevelRange returns does not matter.
			for (int level = range.Min(); level <= range.Max(); level++)
			{
				// step counts from 0 within the area. It sets both the button's place and a
				// special area's title.
				int step = level - range.Min();
				// A special area's buttons carry their title, 1 to 10 (MapLevelButton.RemappedLevelTitle), which the game
				// doesn't write on them.
				string title = area.IsSpecial() ? (step + 1).ToString() : level.ToString();
				Button button = Make.Button("Level " + title, buttons);
				// Buttons zigzag upward, starting at y 2 and rising 2 units per step. Even steps
				// sit at x -2 and odd steps at x 2, so step 3 lands at (2, 8) and step 9 at (2,
				// 20).
				button.gameObject.AddComponent<RectTransform>().anchoredPosition = new Vector2(step % 2 == 0 ? -2f : 2f, 2f + 2f * step);
				Make.Text("Number", button.transform, title);
				GameObject stars = Make.Object("Stars", button.transform, false);
				for (int s = 1; s <= 3; s++)
					Make.Image("Star" + s, stars.transform);
				GameObject friend = Make.Object("Friend", button.transform, false);
				MapLevelButton mapButton = button.gameObject.AddComponent<MapLevelButton>();
				mapButton.image = button.GetComponent<Image>();
				mapButton.image.sprite = Make.Sprite("Level Button");
				mapButton.stars = stars;
				mapButton.picturePlaceholder = Make.Image("Picture", friend.transform);
			}
			// A gate sits at local y 0.5, the foot of the area. An entrance area gets a zone
			// portal instead of an area gate. Any other index 0 gets no gate, so Zone1's first
			// area and each special zone's single area have none.
			Gate gate = null;
			if (entrance)
				gate = Portal(go.transform, "Zone Entrance", PortalGate.Types.ZoneEntrance, Zone.Type.None, 0.5f);
			else if (index > 0)
			{
				gate = Make.Add<AreaGate>("Gate", go.transform);
				gate.transform.localPosition = new Vector3(0, 0.5f, 0);
				Make.Add<Animator>("Gate Animation", gate.transform);
				Make.Button("Gate " + area, gate.transform);
				GateHotspots(gate);
			}
			// Only a zone's last area gets the exit. It is placed 1 unit below that area's top, at
			// y 43, and carries its balloon.
			if (exitTo != Zone.Type.None)
				Balloon(Portal(go.transform, "Zone Exit", PortalGate.Types.ZoneExit, exitTo, AreaHeight - 1f));
			MapArea mapArea = go.AddComponent<MapArea>();
			mapArea.area = area;
			mapArea.buttonsParent = buttons;
			// Where the lock gate cutscene looks at the next area's gate: the camera's top edge, the villain, the effect.
			Transform lockHotspots = Make.Object("Lock Gate Hotspots", go.transform).transform;
			// These spots lie just above this area's top at 44. The effect spot at 44.5 matches
			// the next area's gate, since that area starts 44 units higher and its gate sits at
			// its local 0.5. The camera spot is 4 units above the top, and the villain 1.5 units
			// right of it.
			Make.Object("Camera Spot", lockHotspots).transform.localPosition = new Vector3(0, AreaHeight + 4f, 0);
			Make.Object("Villain Spot", lockHotspots).transform.localPosition = new Vector3(1.5f, AreaHeight + 1.5f, 0);
			Make.Object("Effect Spot", lockHotspots).transform.localPosition = new Vector3(0, AreaHeight + 0.5f, 0);
			mapArea.hotspots = new MapArea.Hotspots { maxCameraY = maxY, lockGateHotspots = lockHotspots };
			return go;
		}

		/// <summary>
		/// Makes a zone portal as a ZoneGate at height y on the area. The entrance passes None as
		/// its destination, while an exit names the zone it leads to. Both get the same overlay and
		/// hotspots as an area gate.
		/// </summary>
		static Gate Portal(Transform area, string name, PortalGate.Types type, Zone.Type outTo, float y)
		{
			ZoneGate gate = Make.Add<ZoneGate>(name, area);
			gate.transform.localPosition = new Vector3(0, y, 0);
			gate.Type = type;
			gate.OutTo = outTo;
			GateHotspots(gate);
			return gate;
		}

		/// <summary>A zone exit's balloon: its animator's first two images (the breathing parts and the spine root).</summary>
		static void Balloon(Gate exit)
		{
			Animator balloon = Make.Add<Animator>("Balloon", exit.transform);
			Make.Image("Breathing Parts", balloon.transform);
			Make.Image("Spine Root", balloon.transform);
		}

		/// <summary>
		/// Gives a gate its overlay object and its two hotspot transforms, the spot and its
		/// indicator. Area gates and both kinds of zone portal all pass through here.
		/// </summary>
		static void GateHotspots(Gate gate)
		{
			gate.overlay = Make.Object("Overlay", gate.transform, false);
			gate.hotspots = new Gate.Hotspots
			{
				hotspot = Make.Object("Hotspot", gate.transform).transform,
				gateIndicator = Make.Object("Indicator", gate.transform).transform
			};
		}

		/// <summary>
		/// special is None for the regular map and the special zone's type otherwise. It only
		/// changes which portal buttons are made and which cutscenes are added; the rest of the
		/// scene is the same for all three variants.
		/// </summary>
		static void Build(Zone.Type special)
		{
			Camera cam = Make.Camera(9.6f, new Vector3(0, 9.6f, 0));
			cam.gameObject.AddComponent<MapCamera>();

			// The map: areas are placed under its first child; dragging it scrolls the camera.
			MapCanvas mapCanvas = Make.Add<Canvas>("Map Canvas").gameObject.AddComponent<MapCanvas>();
			// Areas is created before Character so that it is the map canvas's first child, where
			// the areas are placed.
			Make.Object("Areas", mapCanvas.transform);
			RectTransform character = Make.Object("Character", mapCanvas.transform).AddComponent<RectTransform>();
			// The character fires its Idle trigger at random intervals between 5 and 10.
			RandomIntervalAnimation idle = Make.Add<Animator>("Character Animation", character).gameObject.AddComponent<RandomIntervalAnimation>();
			idle.triggers = new[] { "Idle" };
			idle.min = 5f;
			idle.max = 10f;

			GameObject eventSystem = Make.Add<EventSystem>("EventSystem").gameObject;
			Transform ui = Make.Add<Canvas>("UI").transform;
			Animator uiAnimator = ui.gameObject.AddComponent<Animator>();
			// Settings go onto the UI canvas first. The special maps' Exit Portal below looks up
			// the SettingsUIManager among the canvas's children, so that lookup depends on this
			// call having run before it.
			MenuBuilder.AddSettings(ui);
			ShopBuilder.Add(ui);
			ShopBuilder.AddMapAds(ui);

			MapAnimator mapAnimator = Make.Add<MapAnimator>("Map Animator");
			mapAnimator.mapCharacter = character;
			mapAnimator.animatedStarsPrefab = Engine.Prefab(Make.Object("Animated Stars"));
			Animator stars = mapAnimator.animatedStarsPrefab.AddComponent<Animator>();
			// From the old star count, each star's state in turn up to the new count; each tells the map on entry.
			Presentation.AddState(stars, "Idle");
			// Each star state has a 0.5 duration and is entered through a transition with a null
			// source. For n = 2, the transition needs current stars == 1 and end stars > 1. So
			// with an old count of 1 and a new count of 3, Star 1's condition (current == 0) fails
			// and Star 2 is the first entered.
			for (int n = 1; n <= 3; n++)
			{
				Presentation.AddState(stars, "Star " + n, 0.5f);
				Presentation.AddTransition(stars, null, "Star " + n, "current stars==" + (n - 1), "end stars>" + (n - 1), "end");
				Presentation.AddBehaviour(stars, ScriptableObject.CreateInstance<LevelStarsStateBehaviour>(), "Star " + n);
			}
			// The pulse and pointing-hand prefabs are only built and handed to MapAnimator here.
			mapAnimator.buttonPulsePrefab = Engine.Prefab(Make.Object("Button Pulse"));
			mapAnimator.buttonPulsePrefab.AddComponent<RectTransform>();
			mapAnimator.pointingHandPrefab = Engine.Prefab(Make.Object("Pointing Hand"));
			mapAnimator.pointingHandPrefab.AddComponent<Animator>();

			CutsceneManagerMap cutscenes = Make.Add<CutsceneManagerMap>("Cutscenes");
			CutscenesBuilder.DialogueCanvas(cutscenes);

			MapAudio audio = Make.Add<MapAudio>("Map Audio");
			audio.mixer = new AudioMixer();
			audio.music = audio.gameObject.AddComponent<AudioSource>();
			AudioSource sound = Make.Add<AudioSource>("Sounds", audio.transform);
			// The map keeps one AudioSource with a single clip, and every button, popup, gift and
			// witch sound field below points to it. Music gets its own source on the MapAudio
			// object.
			sound.clip = new AudioClip();
			audio.bigButtonSound = audio.smallButtonSound = audio.mapButtonSound = audio.closeButtonSound = sound;
			audio.popupOpenSound = audio.popupCloseSound = audio.sendGiftSound = sound;
			audio.witchAppearSound = audio.witchDisappearSound = sound;

			// The counts on the side of the map.
			MapUIManager manager = ui.gameObject.AddComponent<MapUIManager>();
			MapSideBars sideBars = Make.Add<MapSideBars>("Side Bars", ui);
			Animator sideBarsAnimator = sideBars.gameObject.AddComponent<Animator>();
			GameObject limited = Make.Object("Energy Limited", sideBars.transform);
			GameObject unlimited = Make.Object("Energy Unlimited", sideBars.transform, false);
			Make.Text("Unlimited Time", unlimited.transform).gameObject.AddComponent<InfiniteEnergyTimer>();
			// The chained assignments make livesText and energyAmount one Text object, and
			// goldBarsText and goldBarsAmount another. The manager and the side bars therefore
			// write to the same labels.
			manager.infoTab = new MapUIManager.GameInfoDetailsUI
			{
				livesText = sideBars.energyAmount = Make.Text("Energy", limited.transform),
				goldBarsText = sideBars.goldBarsAmount = Make.Text("Gold Bars", sideBars.transform),
				livesLimitedObject = limited,
				livesUnlimitedObject = unlimited
			};
			Make.Button("Add Energy", sideBars.transform, manager.LivesButtonPressed);
			Make.Button("Add Gold Bars", sideBars.transform, manager.BuyCurrency);
			sideBars.messagesButton = Make.Button("Messages", sideBars.transform, manager.OpenMessages);
			GameObject notificationIcon = Make.Object("Messages Notification", sideBars.messagesButton.transform, false);
			manager.mansionButton = Make.Button("Mansion", ui, manager.LoadMansionSceneDelayed).gameObject;
			manager.mansionNotification = Make.Object("Mansion Notification", manager.mansionButton.transform, false);
			manager.mansionNotificationText = Make.Text("Pending Trophies", manager.mansionNotification.transform);
			Make.Button("Trophy Room", ui, manager.LoadTrophyRoom);
			manager.travelLogButton = Make.Button("Travel Log", ui, manager.LoadTravelLog).gameObject;
			manager.trophiesTutorial = Make.Object("Trophies Tutorial", ui, false);
			GameObject halloweenPortal = null;
			// halloweenPortal stays null on the special maps. Its one later use,
			// AddHalloweenIntro, is also limited to the regular map.
			if (special == Zone.Type.None)
			{
				halloweenPortal = Make.Button("Halloween Portal", ui, manager.LoadHalloweenMap).gameObject;
				Make.Button("Christmas Portal", ui, manager.LoadChristmasMap);
			}
			else
				Make.Button("Exit Portal", ui, ui.GetComponentInChildren<SettingsUIManager>().GoToMapOnHalloweenExitPortal);

			// The level's details: title, stars, energy on the play button, and the friends' scores.
			LevelDetails details = Make.Object("Level Details", ui, false).AddComponent<LevelDetails>();
			details.title = Make.Text("Title", details.transform);
			GameObject starsParent = Make.Object("Stars", details.transform);
			details.stars = Enumerable.Range(1, 3).Select(s => Make.Image("Star" + s, starsParent.transform).gameObject).ToArray();
			details.playButton = Make.Button("Play", details.transform, details.Play);
			details.amount = Make.Text("Energy Cost", details.playButton.transform);
			details.cupAnimator = Make.Add<Animator>("Cup", details.playButton.transform);
			details.closeButton = Make.Button("Close", details.transform, manager.HideLevelDetails).gameObject;
			// The close button starts hidden. It is also handed to the stored map cutscenes below.
			details.closeButton.SetActive(false);
			FriendsLeaderboard leaderboard = Make.Add<FriendsLeaderboard>("Friends Leaderboard", details.transform);
			// The leaderboard object and the Facebook prompt are each shared: the same GameObject
			// is assigned to both the leaderboard and the level details.
			leaderboard.leaderboard = details.leaderboard = Make.Object("Leaderboard", leaderboard.transform, false);
			leaderboard.cellContent = Make.Object("Cells", leaderboard.leaderboard.transform).AddComponent<RectTransform>();
			leaderboard.sendGiftsButton = Make.Button("Send Gifts", leaderboard.leaderboard.transform, leaderboard.SendGiftsToAllFriends);
			leaderboard.temporarilyUnavailable = Make.Object("Temporarily Unavailable", leaderboard.leaderboard.transform, false);
			leaderboard.connectToFacebook = details.connectToFacebook = Make.Object("Connect To Facebook", leaderboard.transform, false);
			leaderboard.connectToFacebookText = Make.Text("Connect Text", leaderboard.connectToFacebook.transform);
			Make.Button("Connect", leaderboard.connectToFacebook.transform, leaderboard.ConnectToFacebook);
			leaderboard.cellPrefab = LeaderboardCell();
			AddInviteFriendsCell(leaderboard.leaderboard.transform);
			manager.friendsLeaderboard = leaderboard;
			// The manager's struct holds the very title Text and star objects that the details
			// component holds.
			manager.levelDetails = new MapUIManager.LevelDetailsStruct { title = details.title, stars = details.stars };
			GameObject congratulations = Make.Object("Congratulations", ui, false);
			GameObject endMessage = Make.Object("End Message", ui, false);
			manager.endMessageText = Make.Text("End Text", endMessage.transform);
			Button endMessageClose = Make.Button("Close End Message", endMessage.transform, manager.HideEndMessage);
			// The stored map cutscenes and the Halloween intro exist only on the regular map. The
			// world-end, zone-exit and map cutscenes below are added on every variant, and AddMap
			// is told which one.
			if (special == Zone.Type.None)
			{
				CutscenesBuilder.AddMapStored(cutscenes, cam, sideBars.gameObject, manager.mansionButton, details.closeButton);
				CutscenesBuilder.AddHalloweenIntro(cutscenes, halloweenPortal);
			}
			// The world-end cutscene gets the congratulations button and the end message's close
			// button.
			CutscenesBuilder.AddWorldEnd(cutscenes, Make.Button("Congratulations Message", congratulations.transform), endMessageClose);
			CutscenesBuilder.AddZoneExit(cutscenes);
			CutscenesBuilder.AddMap(cutscenes, character, sideBars.gameObject, special);

			// A gate's requirements and its unlock with gold bars.
			UnlockZone unlock = Make.Object("Unlock Zone", ui, false).AddComponent<UnlockZone>();
			// The unlock popup holds both failure messages, the stars-missing count, and the two
			// ways to unlock.
			unlock.notAllLevelsPassed = Make.Text("Not All Levels Passed", unlock.transform, "Pass all levels of the area first").gameObject;
			unlock.notEnoughStars = Make.Text("Not Enough Stars", unlock.transform, "Not enough stars").gameObject;
			unlock.numberOfStars = Make.Text("Stars Missing", unlock.notEnoughStars.transform);
			unlock.conditionsFulfilled = Make.Object("Conditions Fulfilled", unlock.transform, false);
			unlock.unlockButton = Make.Button("Unlock", unlock.transform);
			unlock.unlockWithGoldBarsButton = Make.Button("Unlock With Gold Bars", unlock.transform, unlock.UnlockWithGoldBars);
			unlock.unlockWithGoldBarsText = Make.Text("Gold Bars Price", unlock.unlockWithGoldBarsButton.transform);
			Make.Button("Close Unlock Zone", unlock.transform, manager.HideUnlockZone);

			// Out of energy: refill or unlimited energy for gold bars, and the time to the next energy.
			NoEnergyPopup noEnergy = Make.Object("No Energy", ui, false).AddComponent<NoEnergyPopup>();
			noEnergy.quantitiesBarAnimator = noEnergy.gameObject.AddComponent<Animator>();
			noEnergy.goldBars = Make.Text("Popup Gold Bars", noEnergy.transform);
			noEnergy.energy = Make.Text("Popup Energy", noEnergy.transform);
			noEnergy.timeLeftText = Make.Text("Time Left Label", noEnergy.transform);
			noEnergy.timeLeftPanel = Make.Object("Time Left", noEnergy.transform);
			noEnergy.timeLeftForRefill = Make.Text("Refill In", noEnergy.timeLeftPanel.transform);
			noEnergy.fullRefilButton = Make.Button("Full Refill", noEnergy.transform, noEnergy.FullRefillPressed);
			noEnergy.fullRefillPrice = Make.Text("Refill Price", noEnergy.fullRefilButton.transform);
			// Each infinite-energy button passes its hours, 3 or 6, to the same handler.
			noEnergy.infiniteEnergy3HButton = Make.Button("Infinite Energy 3H", noEnergy.transform, () => noEnergy.BuyInfiniteEnergyPressed(3));
			noEnergy.infiniteEnergy3HPriceText = Make.Text("Price 3H", noEnergy.infiniteEnergy3HButton.transform);
			noEnergy.infiniteEnergy3HDuration = Make.Text("Duration 3H", noEnergy.infiniteEnergy3HButton.transform);
			noEnergy.infiniteEnergy6HButton = Make.Button("Infinite Energy 6H", noEnergy.transform, () => noEnergy.BuyInfiniteEnergyPressed(6));
			noEnergy.infiniteEnergy6HPriceText = Make.Text("Price 6H", noEnergy.infiniteEnergy6HButton.transform);
			noEnergy.infiniteEnergy6HDuration = Make.Text("Duration 6H", noEnergy.infiniteEnergy6HButton.transform);
			noEnergy.restorePurchasesButton = Make.Button("Restore Purchases", noEnergy.transform, noEnergy.RestorePurchasesPressed);
			noEnergy.vungleButton = Make.Button("Watch Ad", noEnergy.transform);
			Make.Button("Close No Energy", noEnergy.transform, manager.HideEnergyPanel);

			GameObject messages = Make.Object("Messages Panel", ui, false);
			Make.Button("Close Messages", messages.transform, manager.HideMessages);
			AddMessages(messages);

			// Each pair ties a parameter of the single UI animator to the panel it shows, covering
			// the six popups built above.
			Make.Popups(uiAnimator,
				(Strings.AnimatorParameters.LevelDetails, details.gameObject),
				(Strings.AnimatorParameters.UnlockZone, unlock.gameObject),
				(Strings.AnimatorParameters.BuyEnergy, noEnergy.gameObject),
				(Strings.AnimatorParameters.Messages, messages),
				(Strings.AnimatorParameters.EndMessage, endMessage),
				(Strings.AnimatorParameters.Congratulations, congratulations));

			// MapReferences gathers objects built above for other components, including the shared
			// popups from MenuBuilder and the locked and trophy button sprites.
			MapReferences references = Make.Add<MapReferences>("Map References");
			references.uiAnimator = uiAnimator;
			references.sideBarsDisplayAnimator = sideBarsAnimator;
			references.eventSystem = eventSystem;
			references.loading = Make.Object("Loading", ui, false);
			references.noInternet = MenuBuilder.AddNoInternet(ui);
			references.credits = MenuBuilder.AddCredits(ui);
			references.messagesNotificationIcon = notificationIcon;
			references.messagesNotificationText = Make.Text("Pending Gifts", notificationIcon.transform);
			references.levelDetails = details;
			references.buttonSprites = new MapReferences.ButtonSprites
			{
				defaultLocked = Make.Sprite("Level Button Locked"),
				specialLocked = Make.Sprite("Special Button Locked"),
				trophyLocked = Make.Sprite("Trophy Button Locked"),
				trophyUnlocked = Make.Sprite("Trophy Button")
			};

			// Leaving the map: the loading screen while the level's graphics and the Game scene load.
			GameObject loader = Make.Object("Scene Loader");
			// The scene loader object is built last and carries its own MapToGameLoader.
			Make.Loader<MapToGameLoader>(loader, loader.transform);
		}

		/// <summary>A friend's row on a level's leaderboard: picture, rank, name, score and the gift button.</summary>
		static GameObject LeaderboardCell()
		{
			// The cell is made as a prefab, not placed in the scene; it is handed to the
			// leaderboard as cellPrefab.
			GameObject go = Engine.Prefab(Make.Object("Leaderboard Cell"));
			go.AddComponent<RectTransform>();
			CellData cell = go.AddComponent<CellData>();
			cell.image = Make.Image("Picture", go.transform);
			cell.number = Make.Add<Text>("Rank", go.transform);
			cell.friendName = Make.Add<Text>("Name", go.transform);
			cell.score = Make.Add<Text>("Score", go.transform);
			cell.sendGiftButton = Make.Button("Send Gift", go.transform, cell.SendGift);
			return go;
		}

		/// <summary>The invite row under the friends' scores, with its one-time gold bar reward.</summary>
		static void AddInviteFriendsCell(Transform leaderboard)
		{
			InviteFriendsCell invite = Make.Add<InviteFriendsCell>("Invite Friends Cell", leaderboard);
			invite.goldBarImage = Make.Image("Invite Reward", invite.transform).gameObject;
			invite.rewardAmount = Make.Add<Text>("Reward Amount", invite.goldBarImage.transform);
			Button button = Make.Button("Invite Friends", invite.transform, invite.InviteFriends);
			// The invite button gets two listeners: InviteFriends, then the button sound, in the
			// order they were added.
			button.onClick.AddListener(invite.PlayButtonSound);
		}

		/// <summary>The gifts friends sent: a cell each with its claim button, and claim-all.</summary>
		static void AddMessages(GameObject panel)
		{
			Messages messages = panel.AddComponent<Messages>();
			messages.giftCellContent = Make.Object("Gift Cells", panel.transform).AddComponent<RectTransform>();
			messages.claimAllButton = Make.Button("Claim All", panel.transform, messages.ClaimAllGifts);

			// The gift cell is a prefab like the leaderboard cell. Its four sprites are stored on
			// each cell, and the cell reaches the panel only through giftCellPrefab.
			GameObject go = Engine.Prefab(Make.Object("Gift Cell"));
			go.AddComponent<RectTransform>();
			GiftCellData gift = go.AddComponent<GiftCellData>();
			gift.giftText = Make.Text("Gift Text", go.transform);
			gift.friendImagePlaceholder = Make.Image("Friend Picture", go.transform);
			gift.giftImagePlaceholder = Make.Image("Gift Picture", go.transform);
			gift.claimButton = Make.Button("Claim", go.transform, gift.ClaimGift);
			gift.claimButtonText = Make.Text("Claim Text", gift.claimButton.transform, "Claim");
			gift.hotChocolateMug = Make.Sprite("Hot Chocolate Mug");
			gift.goldBarImage = Make.Sprite("Gold Bar");
			gift.hintImage = Make.Sprite("Hint");
			gift.timeStopImage = Make.Sprite("Time Stop");
			messages.giftCellPrefab = go;
		}
	}
}
