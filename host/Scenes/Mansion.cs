using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The scene "Mansion", as its scene file would hold it.</summary>
	public static class MansionBuilder
	{
		// Width of one swipe page (its first child's rect), in the rooms' units; the rooms are scaled to world units.
		const float PageWidth = 600f;

		// The pet room's pages and their pets; the bundle page is last, as SwipeManager drops it once all are owned.
		static readonly PetType[][] PetPages =
		{
			new[] { PetType.Butterfly, PetType.Bat, PetType.Parrot },
			new[] { PetType.Dragon, PetType.Panda, PetType.Turtle },
			new[] { PetType.Unicorn, PetType.Cat, PetType.Elephant },
			new[] { PetType.Dog },
			new[] { PetType.Bundle },
		};

		// Gold bar prices of the pets; the cat is not sold (its button opens the pet popup).
		public static int Price(PetType type)
		{
			return type == PetType.Cat ? 0 : type == PetType.Bundle ? 150 : 10 + 5 * (int)type;
		}

		public static void Register()
		{
			Engine.RegisterScene("Mansion", Build);
		}

		static void Build()
		{
			Make.Camera();
			EventSystem eventSystem = Make.Add<EventSystem>("EventSystem");
			Transform canvas = Make.Add<Canvas>("Canvas").transform;
			CutsceneManagerMansion cutscenes = Make.Add<CutsceneManagerMansion>("Cutscenes");

			MansionAudio audio = Make.Add<MansionAudio>("Audio");
			audio.mixer = new AudioMixer();
			audio.music = Make.Sound("Music", audio.transform);
			audio.bigButtonSound = Make.Sound("Big Button", audio.transform);
			audio.smallButtonSound = Make.Sound("Small Button", audio.transform);
			audio.closeButtonSound = Make.Sound("Close Button", audio.transform);
			audio.popupOpenSound = Make.Sound("Popup Open", audio.transform);
			audio.popupCloseSound = Make.Sound("Popup Close", audio.transform);
			audio.chargeSound = Make.Sound("Charge", audio.transform);
			audio.explosionSound = Make.Sound("Explosion", audio.transform);

			MansionReferences references = Make.Add<MansionReferences>("Mansion References");
			MansionUIManager ui = Make.Add<MansionUIManager>("Mansion UI Manager");
			references.uiAnimator = canvas.gameObject.AddComponent<Animator>();

			// Gold bars (and the other counts) as the mansion shows them.
			Quantities quantities = Make.Add<Quantities>("Gold Bars", canvas);
			references.goldBarsAnimator = quantities.gameObject.AddComponent<Animator>();
			quantities.goldBarsQuantity = Make.Text("Gold Bars Count", quantities.transform);
			quantities.hintsQuantity = Make.Text("Hints Count", quantities.transform);
			quantities.timeStopsQuantity = Make.Text("Time Stops Count", quantities.transform);

			GameObject circlePrefab = Engine.Prefab(Make.Object("Circle"));
			circlePrefab.AddComponent<Animator>();

			// The rooms, scaled from page units to world units.
			GameObject rooms = Make.Object("Rooms");
			rooms.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
			ui.roomsParent = rooms;

			// Trophy room: one page per area; the handler wakes before the swipe manager so it hears its first page.
			GameObject trophyRoom = Make.Object("Trophy Room", rooms.transform, false);
			TrophiesHandler trophies = trophyRoom.AddComponent<TrophiesHandler>();
			trophies.eventSystem = eventSystem;
			SwipeManager trophySwipe = trophyRoom.AddComponent<SwipeManager>();
			trophySwipe.pagesParent = trophyRoom.transform;
			trophyRoom.AddComponent<Culler>();
			int page = 0;
			foreach (Area.Type area in Area.Group.Playable.Where(a => a != Area.Type.None))
			{
				RectTransform areaPage = Page(area.ToString(), trophyRoom.transform, page++);
				areaPage.gameObject.AddComponent<Animator>();
				RectTransform artefacts = Page("Artefacts", areaPage, 0);
				Transform trophyHolder = Make.Object("Trophies", artefacts).transform;
				for (int i = 1; i <= 5; i++)
					Make.Object("Trophy " + i, trophyHolder).AddComponent<Animator>();
				Make.Object("Unlocked", areaPage, false);
			}

			GameObject trophyRoomUI = Make.Object("Trophy Room UI", canvas, false);
			RoomControls(trophyRoomUI.transform, trophySwipe, ui, audio, circlePrefab);

			// Pet room: pages of pets, each bought with gold bars, then taken along through its toggle.
			GameObject petRoom = Make.Object("Pet Room", rooms.transform, false);
			SwipeManager petSwipe = petRoom.AddComponent<SwipeManager>();
			petSwipe.pagesParent = petRoom.transform;
			petRoom.AddComponent<Culler>();
			FENVOZOToggleGroup toggleGroup = petRoom.AddComponent<FENVOZOToggleGroup>();
			references.petRoomSwipeManager = petSwipe;
			for (int p = 0; p < PetPages.Length; p++)
			{
				RectTransform petPage = Page(PetPages[p][0] == PetType.Bundle ? "Pet Bundle" : "Pets " + (p + 1), petRoom.transform, p);
				RectTransform shelf = Page("Shelf", petPage, 0);
				foreach (PetType type in PetPages[p])
					PetButton(type, shelf, toggleGroup, references, audio);
			}

			GameObject petRoomUI = Make.Object("Pet Room UI", rooms.transform, false);
			RoomControls(petRoomUI.transform, petSwipe, ui, audio, circlePrefab);

			references.petPopup = Make.Object("Pet Popup", canvas, false);
			Make.PopupAnimator(references.petPopup);
			PetRoomPopup popup = references.petPopup.AddComponent<PetRoomPopup>();
			Make.Button("Close", references.petPopup.transform, popup.Close);

			// The hall.
			ui.trophyRoom = trophyRoom;
			ui.trophyRoomUI = trophyRoomUI;
			ui.trophyRoomParticles = Make.Object("Trophy Room Particles", canvas);
			ui.trophiesTutorial = Make.Object("Trophies Tutorial", canvas, false);
			ui.trophiesTutorialPopup = Make.Object("Trophies Tutorial Popup", canvas, false);
			Button trophiesButton = Make.Button("Trophies", canvas, ui.EnterTrophyRoom);
			trophiesButton.onClick.AddListener(audio.PlayBigButton);
			Button pets = Make.Button("Pets", canvas, ui.EnterPetRoom);
			pets.onClick.AddListener(() => petRoom.SetActive(true));
			pets.onClick.AddListener(() => petRoomUI.SetActive(true));
			pets.onClick.AddListener(audio.PlayBigButton);
			ui.exitMansionButton = Make.Button("Exit Mansion", canvas, ui.ExitMansionDelayed).gameObject;
			ui.exitMansionButton.GetComponent<Button>().onClick.AddListener(audio.PlayCloseButton);
			Make.Button("Buy Gold Bars", canvas, ui.OpenGoldBarShop);
			CutscenesBuilder.AddMansion(cutscenes, trophiesButton.gameObject, trophyRoomUI.transform.Find("Back").gameObject, ui.exitMansionButton);
			ShopBuilder.Add(canvas, references.uiAnimator);

			Make.Loader<MapSceneLoader>(Make.Object("SceneLoader"), canvas);
		}


		// A swipe page (or a page's first child, whose width sets the spacing) at its place in the row.
		static RectTransform Page(string name, Transform parent, int index)
		{
			RectTransform rect = Make.Object(name, parent).AddComponent<RectTransform>();
			rect.sizeDelta = new Vector2(PageWidth, 1000f);
			rect.anchoredPosition = new Vector2(index * PageWidth, 0f);
			return rect;
		}

		// A room's back button, arrows and page dots.
		static void RoomControls(Transform parent, SwipeManager swipe, MansionUIManager ui, MansionAudio audio, GameObject circlePrefab)
		{
			Make.Button("Back", parent, ui.ExitRoom).onClick.AddListener(audio.PlayCloseButton);
			Make.Button("Left", parent, swipe.LeftPressed).onClick.AddListener(audio.PlaySmallButton);
			Make.Button("Right", parent, swipe.RightPressed).onClick.AddListener(audio.PlaySmallButton);
			ScrollCircles circles = Make.Add<ScrollCircles>("Circles", parent);
			circles.swipeManager = swipe;
			circles.circlePrefab = circlePrefab;
			circles.circleParent = circles.transform;
		}

		// One pet's row: its buy button with the price, and the toggle that takes it along.
		static void PetButton(PetType type, Transform parent, FENVOZOToggleGroup toggleGroup, MansionReferences references, MansionAudio audio)
		{
			PetRoomButton button = Make.Add<PetRoomButton>(type.ToString(), parent);
			button.toggleGroup = toggleGroup;
			button.type = type;
			button.price = Price(type);
			button.prefabs = GameAssets.AllPrefabs;
			button.buyButton = Make.Button("Buy " + type, button.transform);
			button.priceText = Make.Text("Price", button.buyButton.transform);
			button.useToggle = Make.Toggle("Use " + type, button.transform);
			if (type == PetType.Cat)
				button.buyButton.onClick.AddListener(button.CatButton);
			else if (type != PetType.Bundle)
				button.buyButton.onClick.AddListener(button.BuyPet);
			button.buyButton.onClick.AddListener(audio.PlaySmallButton);
			button.useToggle.onValueChanged.AddListener(isOn => button.UsePet());
			references.currentlyUsedPet.OnValueChange += button.OnUsedPetChanged;
		}
	}
}
