/*
 * Builds the level creator's scenes in code and registers each under its scene name. The scenes
 * are the creator, its loading screen, the Game scene run from the creator, and the level images
 * editor. Both editors get a palette asset from Palette, which makes a placeholder prefab for
 * every ground type except None and for each object type in ObjectTypes. Each editor wires its
 * widgets straight to handlers on its manager components and starts its templates and popups
 * hidden. Each editor ends with a posted step that renames its palette cells after their label or
 * sprite.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The level creator's scenes "Level Creation", "Loading LC" and "Level Images", as their scene files would
	/// hold them, and "Game LC", the Game scene played from the creator.</summary>
	public static class LevelCreationBuilder
	{
		/// <summary>
		/// Maps each scene name to its builder. "Game LC" runs GameBuilder.Build first and then
		/// AddGameLCParts, which adds its canvas, stars and ground marks to the scene that Build
		/// made.
		/// </summary>
		public static void Register()
		{
			Engine.RegisterScene("Level Creation", BuildLevelCreation);
			Engine.RegisterScene("Loading LC", BuildLoadingLC);
			Engine.RegisterScene("Game LC", () => { GameBuilder.Build(); AddGameLCParts(); });
			Engine.RegisterScene("Level Images", BuildLevelImages);
		}

		/// <summary>
		/// The object types offered in the creator's palette, in palette order. A
		/// SpawnableObjectType missing from this list gets no placeholder prefab and no palette
		/// cell, and None is not listed.
		/// </summary>
		static readonly SpawnableObjectType[] ObjectTypes =
		{
			SpawnableObjectType.Player, SpawnableObjectType.LevelEnd, SpawnableObjectType.Coin, SpawnableObjectType.Scarab,
			SpawnableObjectType.Chest, SpawnableObjectType.Hearth, SpawnableObjectType.Collectible, SpawnableObjectType.PatrollingEnemy,
			SpawnableObjectType.LongRangeEnemy, SpawnableObjectType.PushingEnemy, SpawnableObjectType.PushingShield,
			SpawnableObjectType.StunEnemy, SpawnableObjectType.WalkingPet, SpawnableObjectType.Ladder, SpawnableObjectType.Teleport,
			SpawnableObjectType.LevelInLevelGate, SpawnableObjectType.Fire, SpawnableObjectType.Fireworks,
			SpawnableObjectType.PickUpHammer, SpawnableObjectType.Dynamite, SpawnableObjectType.Detonator, SpawnableObjectType.Rope,
			SpawnableObjectType.RopePickup, SpawnableObjectType.FluidInflow,
		};

		/// <summary>The creator's palette asset: a placeholder prefab and a palette cell for every ground and object
		/// type the level models know.</summary>
		static LCPrefabs Palette()
		{
			LCPrefabs prefabs = ScriptableObject.CreateInstance<LCPrefabs>();
			prefabs.name = "LCPrefabs";
			// Takes every GroundType except None, in the order Enum.GetValues returns them (by
			// underlying value). Each entry gets a sprite named after the type and a placeholder
			// that carries the ground type with objectType None.
			prefabs.grounds = System.Enum.GetValues(typeof(GroundType)).Cast<GroundType>().Where(t => t != GroundType.None).Select(t =>
				new LCPrefabs.GroundPrefab { type = t, editorSprite = Make.Sprite(t.ToString()), editorSpriteStyle = new LCPrefabs.EditorSpritestyle(),
					levelCreationPrefab = Placeholder(t.ToString(), t, SpawnableObjectType.None) }).ToArray();
			// Mirrors the grounds: each listed object type gets a placeholder with groundType None
			// and that object type.
			prefabs.objects = ObjectTypes.Select(t =>
				new LCPrefabs.ObjectPrefab { type = t, editorSprite = Make.Sprite(t.ToString()), editorSpriteStyle = new LCPrefabs.EditorSpritestyle(),
					levelCreationPrefab = Placeholder(t.ToString(), GroundType.None, t) }).ToArray();
			// The two cell prefabs differ only in their selection component. Each lambda hands the
			// new cell its hidden "Selected" background as selectBG.
			prefabs.groundSelectionCellPrefab = PaletteCell<DragableSelectionGround>("Ground Cell", (c, bg) => c.selectBG = bg);
			prefabs.objectSelectionCellPrefab = PaletteCell<DragableSelectionObjects>("Object Cell", (c, bg) => c.selectBG = bg);
			return prefabs;
		}

		/// <summary>
		/// At both call sites exactly one of ground and obj is not None, so a placeholder stands
		/// for either a ground or an object. The prefab shows a blank sprite named after the type.
		/// </summary>
		static GameObject Placeholder(string name, GroundType ground, SpawnableObjectType obj)
		{
			GameObject go = Make.Object(name);
			go.AddComponent<SpriteRenderer>().sprite = Make.Sprite(name);
			// Only CipherToggle grounds get the child TextMesh named "Order".
			if (ground == GroundType.CipherToggle)
				Make.Add<TextMesh>("Order", go.transform);
			LevelCreationPlaceholder placeholder = go.AddComponent<LevelCreationPlaceholder>();
			placeholder.groundType = ground;
			placeholder.objectType = obj;
			return Engine.Prefab(go);
		}

		/// <summary>
		/// A palette cell is a button with one Text child, "Label", and an inactive "Selected"
		/// image. Clicking it calls the cell's ButtonPressed.
		/// </summary>
		static GameObject PaletteCell<T>(string name, System.Action<T, GameObject> setBG) where T : DragableSelection
		{
			Button button = Make.Button(name, null);
			Make.Add<Text>("Label", button.transform);
			GameObject bg = Make.Image("Selected", button.transform).gameObject;
			bg.SetActive(false);
			T cell = button.gameObject.AddComponent<T>();
			setBG(cell, bg);
			button.onClick.AddListener(cell.ButtonPressed);
			return Engine.Prefab(button.gameObject);
		}

		/// <summary>
		/// One LCPrefabs instance is handed to both the LevelCreator and the LevelCreatorUIManager,
		/// so both read the same grounds and objects arrays.
		/// </summary>
		static void BuildLevelCreation()
		{
			LCPrefabs prefabs = Palette();
			Make.Add<LevelCreation.ApplicationManager>("ApplicationManager");
			// Make.Camera makes an orthographic camera of size 8 at x 2.5, y 6, and sets its z to
			// -10.
			LevelCreationCamera camera = Make.Camera(8f, new Vector3(2.5f, 6f)).gameObject.AddComponent<LevelCreationCamera>();

			// The creator loads the level in its Start, before the editor's panels read it in theirs.
			Canvas hints = Make.Add<Canvas>("Hint Canvas");
			// The hint prototype is kept inactive, so the prototype itself never shows on the hint
			// canvas.
			TMPro.TextMeshProUGUI hintPrototype = Make.Add<TMPro.TextMeshProUGUI>("Hint", hints.transform);
			hintPrototype.gameObject.SetActive(false);

			LevelCreator creator = Make.Add<LevelCreator>("LevelCreator");
			creator.prefabs = prefabs;
			creator.hintCanvas = hints;
			creator.hintPrototype = hintPrototype.gameObject;
			creator.groundParent = Make.Object("Grounds").transform;
			creator.spawnableObjectsParent = Make.Object("Objects").transform;

			Transform canvas = Make.Canvas();
			// This CanvasGroup on the main canvas is the one later handed to LCErrorMessages as
			// uiCanvas.
			CanvasGroup group = canvas.gameObject.AddComponent<CanvasGroup>();
			Make.Add<Text>("Mouse", canvas).gameObject.AddComponent<MouseCoordinates>();

			LevelCreatorUIManager ui = Make.Add<LevelCreatorUIManager>("LevelCreatorUIManager", canvas);
			ui.prefabs = prefabs;
			ui.cellOverlay = Engine.Prefab(Make.Add<SpriteRenderer>("Cell Overlay").gameObject);
			ui.groundUISelection = Make.Add<RectTransform>("Ground Palette", canvas);
			ui.objectsSelection = Make.Add<RectTransform>("Object Palette", canvas);
			// Index 0 selects the ground palette and index 1 selects the object palette.
			Make.Button("Ground Tab", canvas, () => ui.SelectionTabChanged(0));
			Make.Button("Object Tab", canvas, () => ui.SelectionTabChanged(1));
			Make.Button("Play", canvas, ui.Play);

			// The inspector: three labelled text boxes and its confirm button.
			ui.inspectorPanel = Make.Add<RectTransform>("Inspector", canvas);
			Button inspect = Make.Button("Inspect", ui.inspectorPanel, ui.InspectToggle);
			ui.inspectButtonText = Make.Add<Text>("Label", inspect.transform);
			ui.inspectMessageText = Make.Add<Text>("Inspect Message", ui.inspectorPanel);
			ui.inspectMessageText.text = "Click Inspect, then an item";
			// Range(1, 3) yields the labels "Field 1" to "Field 3". Each label gets an InputField
			// child named "Value1" to "Value3", and the array keeps that order.
			ui.inspectorFields = Enumerable.Range(1, 3).Select(i =>
			{
				Text field = Make.Add<Text>("Field " + i, ui.inspectorPanel);
				Make.Image("Value" + i, field.transform).gameObject.AddComponent<InputField>();
				return field;
			}).ToArray();
			ui.inspectConfirmButton = Make.Button("Confirm", ui.inspectorPanel, ui.InspectConfirm);

			// The quests: the add-quest dropdown (option n is quest type n-1) and the quest rows.
			ui.questsPanel = Make.Add<RectTransform>("Quests", canvas);
			// The dropdown's listener receives the chosen option's index, with index 0 being the
			// "Add Quest" entry.
			ui.addQuestDropdown = Make.Image("AddQuest", ui.questsPanel).gameObject.AddComponent<Dropdown>();
			ui.addQuestDropdown.AddOptions(new[] { "Add Quest", "Kill Enemies", "Collect Chests", "Disable Traps" }.ToList());
			ui.addQuestDropdown.onValueChanged.AddListener(ui.DropdownValueChanged);
			ui.questsMessage = Make.Add<Text>("Quests Message", ui.questsPanel);
			ui.questsMessage.text = "No quests";
			// The "No quests" message starts hidden.
			ui.questsMessage.gameObject.SetActive(false);
			ui.questScrollContent = Make.Add<RectTransform>("Quest List", ui.questsPanel);
			// The quest row is a template that is left inactive and stored as questCellTemplate.
			// Its sprites follow the order of dropdown options 1 to 3. Its Count field reports
			// each text change to InputValueChanged, and Remove calls XButtonPressed.
			QuestCell quest = Make.Add<QuestCell>("Quest", ui.questScrollContent);
			quest.title = Make.Add<Text>("Title", quest.transform);
			quest.image = Make.Image("Icon", quest.transform);
			quest.sprites = new[] { Make.Sprite("Kill Enemies"), Make.Sprite("Collect Chests"), Make.Sprite("Disable Traps") };
			Make.Image("Count", quest.transform).gameObject.AddComponent<InputField>().onValueChanged.AddListener(quest.InputValueChanged);
			Make.Button("Remove", quest.transform, quest.XButtonPressed);
			quest.gameObject.SetActive(false);
			ui.questCellTemplate = quest.gameObject;

			// The level number field with its Load (or Create) and Save buttons.
			LevelCreation.UIManager file = Make.Add<LevelCreation.UIManager>("File", canvas);
			// Every edit of the level number is passed to FileNameTextChange. The Load button's
			// label starts as "Load".
			file.filenameField = Make.Image("LevelNumber", file.transform).gameObject.AddComponent<InputField>();
			file.filenameField.onValueChanged.AddListener(file.FileNameTextChange);
			file.loadButton = Make.Button("Load", file.transform, file.LoadPressed);
			file.loadButtonText = Make.Add<Text>("Label", file.loadButton.transform);
			file.loadButtonText.text = "Load";
			file.saveButton = Make.Button("Save", file.transform, file.SavePressed);

			// The level check and its error popup, on a canvas of its own so that it stays usable while the editor's
			// input is off.
			LCErrorMessages errors = Make.Add<LCErrorMessages>("LCErrorMessages");
			// Check and the popup's Close button both call ToggleErrorMessages, so the same toggle
			// opens and closes the popup.
			Make.Button("Check", file.transform, errors.ToggleErrorMessages);
			Transform popupCanvas = Make.Add<Canvas>("Error Canvas").transform;
			errors.errorMsgPopup = Make.Add<RectTransform>("Error Popup", popupCanvas);
			errors.msgList = Make.Add<RectTransform>("Messages", errors.errorMsgPopup);
			errors.noErrorsMessage = Make.Add<Text>("No Errors", errors.errorMsgPopup).gameObject;
			errors.noErrorsMessage.GetComponent<Text>().text = "No errors found";
			errors.noErrorsMessage.SetActive(false);
			Make.Button("Close", errors.errorMsgPopup, errors.ToggleErrorMessages);
			// The popup starts hidden, after its children are built under it.
			errors.errorMsgPopup.gameObject.SetActive(false);
			// The error row prefab is an image with a "Message" text and a "Required" image. It is
			// made with no parent before it becomes a prefab.
			Image item = Make.Image("Error", null);
			Make.Add<Text>("Message", item.transform);
			Make.Image("Required", item.transform);
			errors.errorMsgItem = Engine.Prefab(item.gameObject);
			// Hands the error checker the main canvas group, the creator's UI manager and the
			// camera.
			errors.uiCanvas = group;
			errors.uiManagerLc = ui;
			errors.uiCamera = camera;

			// Names the palette cells after their labels once the creator has filled the palette, so a user can click them.
			Engine.Post(() =>
			{
				// Every cell here comes from PaletteCell, whose only Text is its Label.
				// GetComponentInChildren therefore finds that label.
				foreach (DragableSelection cell in Object.FindObjectsOfType<DragableSelection>())
					cell.name = cell.GetComponentInChildren<Text>().text;
			});
		}

		/// <summary>The creator's loading screen: its LoadingScene sees the creator running and opens "Game LC" at once.</summary>
		static void BuildLoadingLC()
		{
			// Make.Camera uses its defaults here: size 5 at the origin.
			Make.Camera();
			LoadingBar bar = Make.Add<LoadingBar>("LoadingBar", Make.Canvas());
			bar.barImage = Make.Image("Bar", bar.transform);
			GameObject loading = Make.Object("LoadingScene");
			loading.AddComponent<AssetBundleDownloader>();
			// The LoadLevelHelper is always disabled in this scene, unlike the "Loading" scene,
			// which can enable it from a start option.
			loading.AddComponent<LoadLevelHelper>().enabled = false;
			loading.AddComponent<LoadingScene>().sceneLoadingBar = bar;
		}

		/// <summary>What "Game LC" holds beyond the Game scene: the button back to the creator, the quest stars of the
		/// played level and the marks on its cracked ground.</summary>
		static void AddGameLCParts()
		{
			// The back button sits on its own "LC Canvas". Its click calls Press on the
			// RestartButton added to it.
			Button back = Make.Button("Go Back", Make.Add<Canvas>("LC Canvas").transform);
			Make.Add<Text>("Label", back.transform);
			back.onClick.AddListener(back.gameObject.AddComponent<RestartButton>().Press);
			LCGameQuestStars stars = Make.Add<LCGameQuestStars>("Quest Stars");
			stars.starCompleted = Make.Sprite("Star Completed");
			// Adds three images, "Quest Star 1" to "Quest Star 3", under the stars object.
			// starCompleted is the sprite they get when completed.
			for (int i = 1; i <= 3; i++)
				Make.Image("Quest Star " + i, stars.transform);
			Make.Add<LCGameFrontGroundSprites>("LC Front Ground").unstableGround = Make.Sprite("Unstable Ground");
		}

		/// <summary>The level images editor: the level drawn by a Level, with palettes of the area's misc images and
		/// prefabs, the list of added ones and the inspector of the chosen one.</summary>
		static void BuildLevelImages()
		{
			// The project's sorting layers, so that the layer dropdown lists the layers the images take.
			Presentation.SetSortingLayers("Falling Ground Layer", "Behind Player", "Player", "Front Ground", "UI");
			// Resources.Load finds the set at "Graphic Sets/Egypt". Instantiate copies it, so
			// setting miscImages and miscPrefabs below changes only the copy and not the loaded
			// asset.
			GraphicsSet graphics = Object.Instantiate(Resources.Load<GraphicsSet>("Graphic Sets/" + Area.Type.Egypt));
			graphics.miscImages = new[] { Make.Sprite("Palm"), Make.Sprite("Column"), Make.Sprite("Torch") };
			graphics.miscPrefabs = new[] { Engine.Prefab(Make.Add<SpriteRenderer>("Flag").gameObject) };
			// The AllPrefabs asset is copied for the same reason before its two cell prefabs are
			// replaced.
			AllPrefabs cells = Object.Instantiate(GameAssets.AllPrefabs);
			// Image cells carry no label, unlike prefab cells. This is why the posted renaming
			// step names image cells by their sprite and prefab cells by their label.
			Button imageCell = Make.Button("Image Cell", null);
			imageCell.gameObject.AddComponent<Outline>();
			imageCell.onClick.AddListener(imageCell.gameObject.AddComponent<DragableSelectionImages>().ButtonPressed);
			cells.miscImgSelectionCellPrefab = Engine.Prefab(imageCell.gameObject);
			Button prefabCell = Make.Button("Prefab Cell", null);
			prefabCell.gameObject.AddComponent<Outline>();
			Make.Add<Text>("Label", prefabCell.transform);
			prefabCell.onClick.AddListener(prefabCell.gameObject.AddComponent<DragableSelectionMiscPrefabs>().ButtonPressed);
			cells.prefabSelectionCellPrefab = Engine.Prefab(prefabCell.gameObject);

			Make.Camera(8f, new Vector3(2.5f, 6f));
			Transform canvas = Make.Canvas();

			// The palettes' tabs: front images, static images and prefabs.
			TabbedScrollView tabs = Make.Add<TabbedScrollView>("Palette", canvas);
			ScrollRect scroll = Make.Add<ScrollRect>("Scroll View", tabs.transform);
			scroll.content = Make.Add<RectTransform>("Content", scroll.transform);
			// This order fixes the tab indices: 0 is front images, 1 is static images and 2 is
			// prefabs. The ui assignments and SetTab(i) use these indices. Select's index overload
			// gives each tab button its own i.
			string[] tabNames = { "Front Images", "Static Images", "Prefabs" };
			tabs.tabs = tabNames.Select(n => Make.Add<RectTransform>(n, scroll.content)).ToArray();
			tabs.buttonText = tabNames.Select((n, i) =>
			{
				Text label = Make.Add<Text>("Label", Make.Button(n + " Tab", tabs.transform, () => tabs.SetTab(i)).transform);
				label.text = n;
				return label;
			}).ToArray();
			// The event is created here, before the listeners from the level images editor, its UI
			// manager and the added-images table are attached at the end.
			tabs.TabChanged = new TabbedScrollView.IntEvent();

			// The list of the images or prefabs added to the level, each row with its edit and delete buttons.
			AddedImageTable table = Make.Add<AddedImageTable>("Added Images", canvas);
			table.scrollViewContent = Make.Add<RectTransform>("Content", table.transform);
			// Both row templates are left inactive and are stored on the table for its rows.
			AddedImageCell image = Make.Add<AddedImageCell>("Image Row", table.scrollViewContent);
			image.cellText = Make.Add<Text>("Name", image.transform);
			image.myImage = Make.Image("Image", image.transform);
			Make.Button("Edit", image.transform, image.OnImageClick);
			Make.Button("Delete", image.transform, image.Delete);
			image.gameObject.SetActive(false);
			table.imageCellTamplate = image.gameObject;
			AddedPrefabCell prefab = Make.Add<AddedPrefabCell>("Prefab Row", table.scrollViewContent);
			prefab.cellText = Make.Add<Text>("Name", prefab.transform);
			Make.Button("Edit", prefab.transform, prefab.OnImageClick);
			Make.Button("Delete", prefab.transform, prefab.Delete);
			prefab.gameObject.SetActive(false);
			table.prefabCellTemplate = prefab.gameObject;

			// The level, drawn as the Game scene draws it, with the editor on the same object.
			Level level = GameBuilder.AddLevel(graphics);

			// The level images UI manager lives on the level's own object, next to LevelImages.
			LevelImagesUIManager ui = level.gameObject.AddComponent<LevelImagesUIManager>();
			ui.prefabs = cells;
			ui.frontMiscImgSelection = tabs.tabs[0];
			ui.staticImgSelection = tabs.tabs[1];
			ui.prefabSelection = tabs.tabs[2];
			ui.addedImages = table.gameObject;
			// Relies on the level built by GameBuilder.AddLevel having a direct child named
			// "Grounds". Transform.Find returns null otherwise, and reading gameObject would then
			// throw.
			ui.groundLayer = level.transform.Find("Grounds").gameObject;
			ui.levelNumberInputField = Field("LevelNumber", canvas, ui.OnLevelNumberValueChange);
			Make.Button("Load", canvas, ui.LoadButtonPressed);

			// The inspector of the chosen image or prefab.
			ui.inspector = Make.Object("Inspector", canvas);
			// PosX and PosY share one handler, which receives the changed text.
			ui.posXField = Field("PosX", ui.inspector.transform, ui.OnPositionInputFieldChange);
			ui.posYField = Field("PosY", ui.inspector.transform, ui.OnPositionInputFieldChange);
			ui.rotationField = Field("Rotation", ui.inspector.transform, ui.OnRotationFieldChange);
			// Both scale fields drop their text and call the same parameterless
			// OnScaleFieldChange.
			ui.scaleXField = Field("ScaleX", ui.inspector.transform, t => ui.OnScaleFieldChange());
			ui.scaleYField = Field("ScaleY", ui.inspector.transform, t => ui.OnScaleFieldChange());
			ui.inspectConfirmButton = Make.Button("Confirm", ui.inspector.transform, ui.InspectConfirm);
			ui.inspectButtonText = Make.Add<Text>("Label", ui.inspectConfirmButton.transform);
			Make.Button("Cancel", ui.inspector.transform, ui.InspectorCancel);
			Make.Button("Delete", ui.inspector.transform, ui.InspectorDelete);
			Make.Button("Focus", ui.inspector.transform, ui.InspectorFocus);
			ui.imagesInspector = Make.Object("Image Inspector", ui.inspector.transform);
			ui.selectedImage = Make.Image("Selected Image", ui.imagesInspector.transform);
			ui.colorPicker = Make.Add<uCPf.ColorPicker>("ColorPicker", ui.imagesInspector.transform);
			ui.colorPicker.onValueChanged.AddListener(ui.OnColorPickerChange);
			ui.alphaSlider = Make.Image("Alpha Slider", ui.imagesInspector.transform).gameObject.AddComponent<Slider>();
			// The slider's value is dropped, and OnAlphaSliderTextChange is called with no
			// argument.
			ui.alphaSlider.onValueChanged.AddListener(v => ui.OnAlphaSliderTextChange());
			ui.alphaField = Field("Alpha", ui.imagesInspector.transform, ui.OnAlphaTextChange);
			ui.layerField = Field("LayerOrder", ui.imagesInspector.transform, ui.OnLayerInputFieldChange);
			ui.layerDropdown = Make.Image("Layer", ui.imagesInspector.transform).gameObject.AddComponent<Dropdown>();
			ui.layerDropdown.onValueChanged.AddListener(ui.OnLayerDropdownChange);
			// The inspector is hidden only after all its children have been built under it.
			ui.inspector.SetActive(false);

			LevelImages images = level.gameObject.AddComponent<LevelImages>();
			images.objectsParent = level.transform.Find("Objects");
			// LevelImages gets a fresh palette asset, built the same way as the creator's.
			images.lcPrefabs = Palette();
			// The overlay grid is made inactive, with no parent.
			images.overlayGrid = Make.Object("Overlay Grid", null, false);
			Make.Button("Save", canvas, images.Save);
			// Listeners run in the order they are added: LevelImages first, then the UI manager,
			// then the added-images table.
			tabs.TabChanged.AddListener(images.SelectionTabChanged);
			tabs.TabChanged.AddListener(ui.SelectionTabChanged);
			tabs.TabChanged.AddListener(table.SelectionTabChanged);

			// Names the palette cells after their image or label once the editor has filled the palettes.
			Engine.Post(() =>
			{
				foreach (DragableSelectionImages cell in Object.FindObjectsOfType<DragableSelectionImages>())
					cell.name = cell.GetComponent<Image>().sprite.name;
				foreach (DragableSelectionMiscPrefabs cell in Object.FindObjectsOfType<DragableSelectionMiscPrefabs>())
					cell.name = cell.GetComponentInChildren<Text>().text;
			});
		}

		/// <summary>
		/// Builds an InputField on a blank image and sends each change of its text to onChange.
		/// </summary>
		static InputField Field(string name, Transform parent, UnityEngine.Events.UnityAction<string> onChange)
		{
			InputField field = Make.Image(name, parent).gameObject.AddComponent<InputField>();
			field.onValueChanged.AddListener(onChange);
			return field;
		}
	}
}
