/*
 * Runs the level image editor scene. Awake loads the saved level model and builds a GameObject for
 * each front image, static image and prefab, keeping each model paired with its visual in static
 * lists; it also spawns placeholders for level objects. Each frame it tracks the modifier keys. It
 * then either runs a small state machine that moves, rotates or scales the inspected item through
 * the manager's Delegate properties, or handles clicks that place the current selection or pick
 * the topmost image under the cursor. Static methods add and delete entries and rebuild the cell
 * table, and Save copies the paired models back into the level model and writes it as XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Xml.Serialization;
using System.Linq;
using Gamelogic.Extensions;
using UnityEngine.SceneManagement;

public class LevelImages : MonoBehaviour {

    public const string PP_LEVEL_LOADED = "PP_LEVEL_LOADED";

    public static LevelImages instance;

    /// <summary>
    /// Each entry pairs the model that Save writes with the renderer or object shown in the scene,
    /// so an edit must reach both halves to survive a save.
    /// </summary>
    public static List<Tuple<Model.MiscImage, SpriteRenderer>> frontImages, staticImages;
    public static List<Tuple<Model.MiscPrefab, GameObject>> prefabs; 
        
    public Transform objectsParent;

    public LCPrefabs lcPrefabs;

    public GameObject overlayGrid;

    private LevelImagesUIManager mngr;
    private Level lvl;
    public static bool isCreating = false;

    private AddedImageTable table;

    // Delegation
    private Camera cam;
    private TabbedScrollView tabs;

    /// <summary>
    /// Counter added to each new image GameObject's name and incremented once per image built.
    /// </summary>
    private int i;

    private bool ctrl, shift, alt;

    private int selectedTab;

    /// <summary>
    /// World units moved per frame while an arrow key is held. With Ctrl held, it is instead the
    /// amount added to or taken from both scale axes.
    /// </summary>
    private float nudgeAmount = 0.002f;

    // Mouse Coordinate State Machine
    private enum State {
        WaitingForKey,
        WaitingForMouse,
        MouseDown
    }
    private enum SubState {
        Moving,
        Rotating,
        Scaling,
        ScalingX,
        ScalingY
    }

    /// <summary>
    /// Drives transform editing while an item is inspected. It goes from WaitingForKey to
    /// WaitingForMouse once a mode key is pressed, then to MouseDown while the left button is held;
    /// SetUpControlStateMachines registers the states.
    /// </summary>
    private StateMachine<State> sMachinge = new StateMachine<State>();

    /// <summary>
    /// Sprites cached by name. Because the dictionary is static, it is shared by all instances and
    /// kept across scene loads; only sprites that were found are stored.
    /// </summary>
    private static Dictionary<string, Sprite> imageDic = new Dictionary<string, Sprite>();

    void Awake() {
        mngr = GetComponent<LevelImagesUIManager>();

        // instance and lvl are set before any image is built, because GetSprite and GetPrefab
        // reach the graphics set through instance.lvl.
        instance = this;
        isCreating = true;
        
        lvl = GetComponent<Level>();

        table = FindObjectOfType<AddedImageTable>();

        cam = Camera.main;
        tabs = FindObjectOfType<TabbedScrollView>();

        // Loads the level whose number was stored under PP_LEVEL_LOADED, or level 1 when the key
        // is absent.
        Model.Level model = ApplicationManager.GetLevelEditor(PlayerPrefs.GetInt(PP_LEVEL_LOADED, 1));
        lvl.model = model;

        // Null image arrays become empty ones, so the loops below run zero times instead of
        // failing.
        model.frontImages = model.frontImages ?? new Model.MiscImage [0];
        model.staticImages = model.staticImages ?? new Model.MiscImage [0];

        // The lists must exist before the NewFrontImage and NewStaticImage calls, which append to
        // them.
        frontImages = new List<Tuple<Model.MiscImage, SpriteRenderer>>(model.frontImages.Length);
        
        for (int i = 0; i < model.frontImages.Length; i++) {
            NewFrontImage(model.frontImages[i]);
        }

        staticImages = new List<Tuple<Model.MiscImage, SpriteRenderer>>(model.staticImages.Length);

        for (int i = 0; i < model.staticImages.Length; i++) {
            NewStaticImage(model.staticImages[i]);
        }

        prefabs = new List<Tuple<Model.MiscPrefab, GameObject>>(model.prefabs.Length);

        for (int i = 0; i < model.prefabs.Length; i++) {
            NewPrefab(model.prefabs[i]);
        }

        foreach (Model.Object modelObject in model.objects) {
            Spawn(modelObject.location, lcPrefabs.Object(modelObject.Type).levelCreationPrefab, modelObject as Inspectable);
        }

        SetUpControlStateMachines();
    }

    public static Sprite GetSprite(string imageName) {
        // Cached search already made.
        if (imageDic.ContainsKey(imageName)) {
            return imageDic[imageName];
        }

        // Uncached search.
        foreach (Sprite img in instance.lvl.graphicsSet.miscImages) {
            if (img.name.Equals(imageName)) {
                imageDic[imageName] = img;
                return img;
            }
        }
        
        return null;
    }

    /// <summary>
    /// Scans by name with no cache and returns null when no prefab has that name.
    /// </summary>
    public static GameObject GetPrefab(string prefabName) {
        foreach (GameObject prfb in instance.lvl.graphicsSet.miscPrefabs) {
            if (prfb.name.Equals(prefabName)) {
                return prfb;
            }
        }

        return null;
    }

    private SpriteRenderer NewFrontImage(Model.MiscImage modelImg) {
        SpriteRenderer visual = NewImage(modelImg);
        visual.material = lvl.groundRenderer.material;
        // A stored layer ID that no longer names a sorting layer is replaced by "Front Ground" and
        // written back to the model, so a save keeps the new value.
        if (SortingLayer.IsValid(modelImg.sortingLayerID)) visual.sortingLayerID = modelImg.sortingLayerID;
        else {
            visual.sortingLayerName = "Front Ground";
            modelImg.sortingLayerID = visual.sortingLayerID;
        }
        visual.transform.parent = lvl.frontMiscImagesParent;

        frontImages.Add(new Tuple<Model.MiscImage, SpriteRenderer>(modelImg, visual));
        return visual;
    }

    private SpriteRenderer NewStaticImage(Model.MiscImage modelImg) {
        SpriteRenderer visual = NewImage(modelImg);
        if (SortingLayer.IsValid(modelImg.sortingLayerID)) visual.sortingLayerID = modelImg.sortingLayerID;
        else {
            // Same fallback as for front images, but to the falling ground layer, and static
            // images keep their default material.
            visual.sortingLayerName = "Falling Ground Layer";
            modelImg.sortingLayerID = visual.sortingLayerID;
        }
        visual.transform.parent = lvl.staticMiscImagesParent;
        
        staticImages.Add(new Tuple<Model.MiscImage, SpriteRenderer>(modelImg, visual));
        return visual;
    }

    private SpriteRenderer NewImage(Model.MiscImage modelImg) {
        // This local GameObject hides the static instance field for the rest of the method.
        GameObject instance = new GameObject("Misc Image " + i++);

        ////Create the sprite renderer.
        SpriteRenderer rndrr = instance.AddComponent<SpriteRenderer>();
        rndrr.sprite = GetSprite(modelImg.name);
        rndrr.sortingOrder = modelImg.layerOrderIndex;
        Color color = Color.white;
        // Model colors are stored without '#'; for example, "FFFFFFFF" becomes opaque white.
        ColorUtility.TryParseHtmlString("#" + modelImg.color, out color);
        rndrr.color = color;
        ////Create the collider.
        BoxCollider2D col = instance.AddComponent<BoxCollider2D>();
        // Measured before position, rotation and scale are set, so the collider matches the
        // unscaled sprite and then scales with the transform.
        col.size = rndrr.bounds.size;
        // Layer 20 is the only layer the right-click raycast in Update tests, so this makes every
        // image built here pickable.
        instance.GetComponent<BoxCollider2D>().gameObject.layer = 20;
        Rigidbody2D rb = instance.AddComponent<Rigidbody2D>();
        rb.isKinematic = true;

        // Instantiate the visual pieces.
        instance.transform.position = !mngr.snap ? new Vector2(modelImg.x, modelImg.y) : (Vector2)MouseCoordinates.Get.ToPos();
        instance.transform.rotation = Quaternion.Euler(0, 0, modelImg.rotation);
        instance.transform.localScale = new Vector3(modelImg.scaleX, modelImg.scaleY, 1);
        
        return rndrr;
    }

    private void NewPrefab(Model.MiscPrefab modelPrfb) {
        Debug.Log("Level Images: " + modelPrfb.name);
        // The prefab is looked up by the name stored in the model and parented with the static
        // images.
        GameObject gameInstance = Instantiate(GetPrefab(modelPrfb.name));
        gameInstance.transform.parent = lvl.staticMiscImagesParent;

        gameInstance.transform.position = !mngr.snap ? new Vector2(modelPrfb.x, modelPrfb.y) : (Vector2)MouseCoordinates.Get.ToPos();
        gameInstance.transform.rotation = Quaternion.Euler(0, 0, modelPrfb.rotation);
        gameInstance.transform.localScale = new Vector3(modelPrfb.scaleX, modelPrfb.scaleY, 1);

        prefabs.Add(new Tuple<Model.MiscPrefab, GameObject>(modelPrfb, gameInstance));
    }

    void Update() {
        HandleCommonInput();

        // Shift or Alt suspends transform editing, so Alt+Q and Alt+X reach only the inspector
        // shortcuts in HandleCommonInput. Leaving the machine resets it to WaitingForKey.
        if (mngr.IsInspecting && !shift && !alt) {
            sMachinge.Update();
        } else {
            sMachinge.CurrentState = State.WaitingForKey;
            // Clicks over UI elements are left to the UI, both for placing and for picking.
            if (EventSystem.current.IsPointerOverGameObject()) return;

            if (Input.GetMouseButtonDown(0)) {
                // If mouse is pressed select the object in the list.
                if (mngr.Selection != null) {
                    mngr.Selection.PrefabPlaced(default(Coordinates));
                }
            }
            else if (Input.GetMouseButton(1)) {
                // Picking runs on every frame the right button is held, not only on the frame it
                // is pressed.
                Vector2 point = cam.ScreenToWorldPoint(Input.mousePosition);
                // A zero direction makes RaycastAll return every layer-20 collider that contains
                // the point, up to the given distance.
                RaycastHit2D[] allHit = Physics2D.RaycastAll(point, Vector2.zero, 20, 1 << 20);
                if (allHit.Length > 0) {

                    SortingLayer[] sortingLayers = SortingLayer.layers;

                    RaycastHit2D top = allHit[0];
		            SpriteRenderer topRndrr = allHit[0].collider.GetComponent<SpriteRenderer>();

                    // A renderer's rank is the index of its sorting layer in SortingLayer.layers.
                    // Every hit renderer must use a layer listed there, or First throws.
                    int  topIndex = sortingLayers.Select((layer, index) => new { layer, index }).First(b => b.layer.id == topRndrr.sortingLayerID).index;

		            // Find the top layer between all the raycast hits.
		            for (int i = 1; i < allHit.Length; ++i) {
			            SpriteRenderer rndrr = allHit[i].collider.GetComponent<SpriteRenderer>();
                        int layerIndex = sortingLayers.Select((layer, index) => new { layer, index }).First(b => b.layer.id == rndrr.sortingLayerID).index;

                        // A later sorting layer wins, and on the same layer a higher sortingOrder
                        // wins. For example, between two hits at layer index 2 with orders 5 and
                        // 9, the order-9 hit is picked, and a hit at index 3 beats both.
                        if (layerIndex > topIndex || (layerIndex == topIndex && topRndrr.sortingOrder < rndrr.sortingOrder)) {
				            topRndrr = rndrr;
                            topIndex = layerIndex;
			            }
		            }
                    
                    // The list holding the picked renderer decides the tab: front images use tab 0
                    // and static images use tab 1.
                    if (frontImages.Exists(x => x.second == topRndrr)) {
                        tabs.SetTab(0);
                    } else if (staticImages.Exists(x => x.second == topRndrr)) {
                        tabs.SetTab(1);
                    } else {
                        Debug.LogError("IMAGE WITHOUT A TAB");
                        return;
                    }

                    AddedImageCell cell = table.imageCells.Find(x => x.visualImg == topRndrr);
                    mngr.HandleRightClick(cell, cell, shift, alt);

                    // The flags are cleared after a pick and only set again on a key-down event.
                    // The state machine can therefore run next frame even if the keys are still
                    // held.
                    shift = false;
                    alt = false;
                }
            }
        }
    }
    
    public void HandleCommonInput() {
        // Each modifier flag is set on a key-down event and cleared on a key-up event, not polled,
        // so a flag cleared elsewhere stays false until the key is pressed again.
        if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl)) {
            ctrl = true;
        } else if (Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl)) {
            ctrl = false;
        }

        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift)) {
            shift = true;
        } else if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift)) {
            shift = false;
        }

        if (Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyDown(KeyCode.RightAlt)) {
            alt = true;
        } else if (Input.GetKeyUp(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.RightAlt)) {
            alt = false;
        }

        // Tab confirms, Alt+Q cancels and Alt+X deletes the inspected item; only the first
        // matching shortcut runs in a frame.
        if (mngr.IsInspecting) {
            if (Input.GetKeyDown(KeyCode.Tab)) {
                mngr.InspectConfirm();
            }
            else if (Input.GetKeyDown(KeyCode.Q) && alt) {
                mngr.InspectorCancel();
            }
            else if (Input.GetKeyDown(KeyCode.X) && alt) {
                mngr.InspectorDelete();
            }
        }
    }

    /// <summary>
    /// Reads the manager's delegate position and scale, changes them for each held arrow key and
    /// writes both back on every call. With Ctrl, Right and Up each add 0.002 to both scale axes
    /// and Left and Down subtract it, so holding Right+Up grows the scale by 0.004 per frame.
    /// </summary>
    public void HandleNudgeInput() {
        Vector2 pos = mngr.DelegatePosition;
        Vector2 scale = mngr.DelegateScale;
        Vector2 cut = new Vector2(nudgeAmount, nudgeAmount);

        if (Input.GetKey(KeyCode.LeftArrow)) {
            if (!ctrl) {
                pos.x -= nudgeAmount;
            } else {
                scale -= cut;
            }
        }
        if (Input.GetKey(KeyCode.RightArrow)) {
            if (!ctrl) {
                pos.x += nudgeAmount;
            } else {
                scale += cut;
            }
        }
        if (Input.GetKey(KeyCode.UpArrow)) {
            if (!ctrl) {
                pos.y += nudgeAmount;
            }
            else {
                scale += cut;
            }
        }
        if (Input.GetKey(KeyCode.DownArrow)) {
            if (!ctrl) {
                pos.y -= nudgeAmount;
            }
            else {
                scale -= cut;
            }
        }

        mngr.DelegatePosition = pos;
        mngr.DelegateScale = scale;
    }

    #region Public Methods

    /// <summary>
    /// Switches to tab 1 before searching, then returns the cell whose renderer matches, or null.
    /// </summary>
    public AddedImageCell GetCurrentCell(SpriteRenderer renderer) {
        tabs.SetTab(1);
        return table.imageCells.Find(x => x.visualImg == renderer);
    }

    /// <summary>
    /// Rebuilds the level model's image and prefab arrays from the paired lists, in list order, so
    /// items added or deleted since loading are saved. FileMode.Create replaces any existing file
    /// at that level's path.
    /// </summary>
    public void Save() {
        int currentLevel = LevelImagesUIManager.currentLevel;

        //Create the model.
        Model.Level level = lvl.model;
        level.frontImages = new Model.MiscImage[frontImages.Count];
        int j = 0;
        foreach (var image in frontImages) {
            level.frontImages[j++] = image.first;
        }

        level.staticImages = new Model.MiscImage[staticImages.Count];
        j = 0;
        foreach (var image in staticImages) {
            level.staticImages[j++] = image.first;
        }

        level.prefabs = new Model.MiscPrefab[prefabs.Count];
        j = 0;
        foreach (var prfb in prefabs) {
            level.prefabs[j++] = prfb.first;
        }

        //Save current scene to xml
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(Model.Level));
        FileStream file = new FileStream(LevelCreator.GetPath(currentLevel), FileMode.Create);
        xmlSerializer.Serialize(file, level);
        file.Close();

        lvl.model = level;
    }

    public void SelectionTabChanged(int newTab) {
        selectedTab = newTab;
    }

    public static void DeletePrefab(Model.MiscPrefab prfb) {
        // Destroys the scene object, removes every entry for this model, then rebuilds the prefab
        // cells from the remaining list.
        if (prefabs.Exists(x => x.first == prfb)) {
            Destroy(prefabs.Find(x => x.first == prfb).second);
            prefabs.RemoveAll(x => x.first == prfb);
            instance.table.SetUpPrefabs(prefabs);
        }
    }

    public static void DeleteImage(Model.MiscImage img) {
        // Front images are checked first, and the table is rebuilt from whichever list lost the
        // image.
        if (frontImages.Exists(x => x.first == img)) {
            Destroy(frontImages.Find(x => x.first == img).second.gameObject);
            frontImages.RemoveAll(x => x.first == img);
            instance.table.SetUpImages(frontImages);
        }
        else if (staticImages.Exists(x => x.first == img)) {
            Destroy(staticImages.Find(x => x.first == img).second.gameObject);
            staticImages.RemoveAll(x => x.first == img);
            instance.table.SetUpImages(staticImages);
        }
    }

    /// <summary>
    /// Creates a model at the mouse's world position, builds its object through the private
    /// overload, which applies snapping, then refreshes the prefab table.
    /// </summary>
    public static void NewPrefab(GameObject prefab) {
        Model.MiscPrefab newModel = new Model.MiscPrefab();
        newModel.name = prefab.name;

        Vector3 screenPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        newModel.x = screenPos.x;
        newModel.y = screenPos.y;

        instance.NewPrefab(newModel);

        instance.table.SetUpPrefabs(prefabs);
    }

    /// <summary>
    /// Places a new opaque white image at the mouse's world position in the selected tab's list: 0
    /// for front images, 1 for static images. Any other tab value adds nothing.
    /// </summary>
    public static void NewSprite(Sprite img) {
        Model.MiscImage newModel = new Model.MiscImage();
        newModel.name = img.name;
        newModel.color = "FFFFFFFF";

        Vector3 screenPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        newModel.x = screenPos.x;
        newModel.y = screenPos.y;

        Coordinates c = new Coordinates(new Vector2(newModel.x, newModel.y));
        SpriteRenderer rndr;

        switch (instance.selectedTab) {
            case 0:
                rndr = instance.NewFrontImage(newModel);
                // The table is rebuilt before the cell search, so the new renderer has a cell to
                // inspect.
                instance.table.SetUpImages(frontImages);
                // A nonzero last-used sorting layer ID overrides the layer chosen while building,
                // on both the renderer and the model.
                if (LevelImagesUIManager.lastSortingLayerID != 0)
                    rndr.sortingLayerID = newModel.sortingLayerID = LevelImagesUIManager.lastSortingLayerID;
                // Draw order comes from the coordinates: for example, c.x 3 and c.y 7 give 3 * 100
                // + 7 = 307, which is written to both the renderer and the model.
                rndr.sortingOrder = newModel.layerOrderIndex = c.x * 100 + c.y;
                AddedImageCell cell = instance.table.imageCells.Find(x => x.visualImg == rndr);
                instance.mngr.InspectImage(cell, cell);
                break;
            case 1:
                rndr = instance.NewStaticImage(newModel);
                instance.table.SetUpImages(staticImages);
                if (LevelImagesUIManager.lastSortingLayerID != 0)
                    rndr.sortingLayerID = newModel.sortingLayerID = LevelImagesUIManager.lastSortingLayerID;
                rndr.sortingOrder = newModel.layerOrderIndex = c.x * 100 + c.y;
                cell = instance.table.imageCells.Find(x => x.visualImg == rndr);
                instance.mngr.InspectImage(cell, cell);
                break;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Placeholders whose objectType is None are destroyed; the others are moved to the object's
    /// position and put under objectsParent.
    /// </summary>
    private void Spawn(Coordinates coor, GameObject placeholderPrefab, Inspectable ins) {
        GameObject instance = Instantiate(placeholderPrefab);
        LevelCreationPlaceholder lcp = instance.GetComponent<LevelCreationPlaceholder>();
        lcp.model = ins;
        if (lcp.objectType != SpawnableObjectType.None) {
            instance.transform.position = coor.ToPos();

            instance.transform.parent = objectsParent;
        }
        else {
            Destroy(instance);
        }
    }

    private void SetUpControlStateMachines() {
        Camera cam = Camera.main;

        // The held key chooses the mode: Q moves, W rotates, A scales both axes, S scales X only
        // and D scales Y only.
        Dictionary<SubState, KeyCode> keys = new Dictionary<SubState, KeyCode> {
            { SubState.Moving, KeyCode.Q },
            { SubState.Rotating, KeyCode.W },
            { SubState.Scaling, KeyCode.A },
            { SubState.ScalingX, KeyCode.S },
            { SubState.ScalingY, KeyCode.D }
        };

        // Captured by the state lambdas, so the mode picked in WaitingForKey carries into the
        // later states.
        SubState currentSubstate = SubState.Moving;

        sMachinge.AddState(State.WaitingForKey, 
            () => {}, 
            () => {
                HandleNudgeInput();

                foreach (var item in keys) {
                    if (Input.GetKeyDown(item.Value)) {
                        currentSubstate = item.Key;
                        sMachinge.CurrentState = State.WaitingForMouse;
                        break;
                    }
                }
            });

        sMachinge.AddState(State.WaitingForMouse,
            () => { },
            () => {
                // A left press starts the drag; releasing the mode key before that returns to
                // WaitingForKey.
                if (Input.GetMouseButtonDown(0)) {
                    sMachinge.CurrentState = State.MouseDown;
                } else {
                    if (!Input.GetKey(keys[currentSubstate])) {
                        sMachinge.CurrentState = State.WaitingForKey;
                    }
                }
            });

        Vector2 oldMousePosition = Vector2.zero;
        Vector2 startingScale = Vector2.one;

        sMachinge.AddState(State.MouseDown,
            () => {
                // Entering MouseDown records the start point and scale. Scaling measures from this
                // point for the whole drag, while moving and rotating advance it each frame.
                oldMousePosition = cam.ScreenToWorldPoint(Input.mousePosition);
                startingScale = mngr.DelegateScale;
            },
            () => {
                if (!Input.GetMouseButton(0)) {
                    // Mouse has been released.
                    sMachinge.CurrentState = State.WaitingForMouse;
                } else {
                    // Mouse down, but the state command has been released.
                    if (!Input.GetKey(keys[currentSubstate])) {
                        sMachinge.CurrentState = State.WaitingForKey;
                    } else {
                        Vector2 mousePosition = cam.ScreenToWorldPoint(Input.mousePosition);

                        // Mouse down and the state command is still pressed.
                        switch (currentSubstate) {
                            case SubState.Moving:
                                if (!mngr.snap) {
                                    mngr.DelegatePosition += (mousePosition - oldMousePosition);
                                    oldMousePosition = mousePosition;
                                } else {
                                    // With snapping on, the item jumps to the snapped cursor
                                    // position and the machine returns to WaitingForKey, so one
                                    // press gives one snap.
                                    mngr.DelegatePosition = MouseCoordinates.Get.ToPos();
                                    sMachinge.CurrentState = State.WaitingForKey;
                                }
                                break;
                            case SubState.Rotating:
                                // Horizontal drag changes rotation by 50 per world unit; moving
                                // 0.1 units right lowers the rotation by 5.
                                mngr.DelegateRotation -= (mousePosition.x - oldMousePosition.x) * 50;
                                oldMousePosition = mousePosition;
                                break;
                            case SubState.Scaling:
                                // The factor is 1 plus a quarter of the horizontal drag since the
                                // press. Dragging 2 units right gives 1.5, so a scale of (1,1)
                                // becomes (1.5,1.5); dragging 4 or more units left clamps the
                                // factor to 0.
                                float scaleFactor = 1 + (mousePosition.x - oldMousePosition.x) / 4;
                                if (scaleFactor < 0) scaleFactor = 0;
                                mngr.DelegateScale = startingScale * scaleFactor;
                                break;
                            case SubState.ScalingX:
                                scaleFactor = 1 + (mousePosition.x - oldMousePosition.x) / 4;
                                if (scaleFactor < 0) scaleFactor = 0;
                                // Only X follows the factor; Y is put back to the starting scale.
                                Vector2 newScale = startingScale * scaleFactor;
                                newScale.y = startingScale.y;
                                mngr.DelegateScale = newScale;
                                break;
                            case SubState.ScalingY:
                                scaleFactor = 1 + (mousePosition.x - oldMousePosition.x) / 4;
                                if (scaleFactor < 0) scaleFactor = 0;
                                // Only Y follows the factor, which is still driven by horizontal
                                // drag.
                                newScale = startingScale * scaleFactor;
                                newScale.x = startingScale.x;
                                mngr.DelegateScale = newScale;
                                break;
                            default:
                                break;
                        }
                    }
                }
            });
    }

    #endregion
}
