/*
 * Drives a Unity level-editor panel that lists placeable images and prefabs, inspects one placed
 * image at a time, and switches which level is loaded. On Awake it builds the scroll-view cells
 * and sorting-layer dropdown, then reads the last loaded level from PlayerPrefs. Right-clicking a
 * placed image (HandleRightClick) either opens it in the inspector or copies colour or transform
 * onto the image already open. Inspector field callbacks write through the TransformData and
 * SpriteRendererData wrappers, while a snapshot taken on open lets Cancel restore the old values.
 * The ignoreInput flag stops field callbacks from writing back while the code itself fills the
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Keeps at most one inspected transform and sprite renderer, plus a separate Selection, and makes
/// the two exclude each other: opening the inspector clears Selection, and selecting something
/// confirms and closes the inspector.
/// </summary>
public class LevelImagesUIManager : MonoBehaviour, CreatorManager
{
    /**
     * Needed for logic
     **/
    public AllPrefabs prefabs;
    
    /**
     * Must be accessible in the inspector
     **/
    // Image Inspector Panel & Scroll Views
    public RectTransform    frontMiscImgSelection;
    public RectTransform    staticImgSelection;
    public RectTransform    prefabSelection;

    private Camera cam;
    private ISelectable _selection;

    // A field to initialize the level number
    public InputField levelNumberInputField;
    
    public GameObject   inspector;
    public GameObject   imagesInspector;
    public GameObject   addedImages;
    public GameObject   groundLayer;
    
    [Space(20)]
    public Button       inspectConfirmButton;
    public Text         inspectButtonText;
    public uCPf.ColorPicker  colorPicker;
    public Slider       alphaSlider;
    public InputField   alphaField;
    public InputField   layerField;
    
    // Position & Rotation
    public InputField   posXField;
    public InputField   posYField;
    public InputField   rotationField;
    
    // Scale
    public InputField scaleXField;
    public InputField scaleYField;
    
    // Layering
    public Dropdown layerDropdown;

    // Misc.
    public Image selectedImage;
    
    
    /**
     * private variables:
     **/
    private bool ignoreInput;

    /// <summary>
    /// The transform being inspected; when it is non-null the inspector counts as open
    /// (IsInspecting).
    /// </summary>
    private ITransformData _transformData;

    private ISpriteRendererData _spriteRendererData;

    /// <summary>
    /// Snapshot taken when the inspector opens, holding position, rotation, scale, layer order and
    /// sorting layer; InspectorCancel restores from it.
    /// </summary>
    private Model.MiscImage oldValues;
    private Color oldColor;
    
    private int currentTabIndex;
    
    private Color _inspectorColor;
    
    public int layerOrder;
    
    /// <summary>
    /// Valid sorting layers, added in the same order as the dropdown options, so a dropdown index
    /// maps straight to an entry here.
    /// </summary>
    private List<SortingLayer> sortingLayers = new List<SortingLayer>();
    public static int lastSortingLayerID;

    public static int currentLevel = 0;
    
    /// <summary>
    /// Time at which an unconfirmed level-number edit reverts; float.MaxValue means no revert is
    /// pending.
    /// </summary>
    private float timeToRevert = float.MaxValue;

    private void Awake()
    {
        // Runs before the level number is read, so the cells and dropdown exist before anything
        // else touches them.
        PopulateScrollViews();

        cam = Camera.main;

        // Falls back to level 1 when nothing has been stored yet; LoadButtonPressed stores the
        // value before it reloads the scene.
        currentLevel = PlayerPrefs.GetInt("PP_LEVEL_LOADED", 1);
        
        levelNumberInputField.text = currentLevel.ToString();
    }

    private void FixedUpdate()
    {
        // Refreshes the colour picker each physics step so it keeps up with colours set by code
        // through InspectorColor.
        colorPicker.UpdateUI();
    }

    /// <summary>
    /// Each misc image gets two cells, one in the front list and one in the static list. Every
    /// prefab gets one cell. The sorting-layer list and dropdown are filled last.
    /// </summary>
    private void PopulateScrollViews()
    {
        var miscImages = Level.Instance.graphicsSet.miscImages;
        for (var i = 0; i < miscImages.Length; i++)
        {
            // Create game object for selection cell
            var cell = Instantiate(prefabs.miscImgSelectionCellPrefab);
            // Each cell is 100 units tall with a 10-unit gap above it, so the offset is
            // -10*(i+1)-100*i. For example, i=0 gives -10, i=1 gives -120 and i=2 gives -230.
            var cellRect = cell.GetComponent<RectTransform>();
            
            // Set it's parent to the content of the scrollviewhere.
            cellRect.SetParent(frontMiscImgSelection);
            
            // Takes the space out of menus bigger than scroll view space
            cellRect.anchorMax = cellRect.anchorMin = new Vector2(0.5f,1f);

            // Set it's position based on it's current number in list.
            cellRect.anchoredPosition = new Vector2(0,-10 * (i+1) - 100 * (i));

            
            // Set cell member variables.
            var dsi = cell.GetComponent<DragableSelectionImages>();
            // Both lists forward right-clicks to RightClickOnImageSelectionCell, which swaps the
            // sprite of the image that is open in the inspector.
            dsi.Init(miscImages[i],this);
            dsi.rightClickAction += RightClickOnImageSelectionCell;
            
            // Create game object for selection cell
            cell = Instantiate(prefabs.miscImgSelectionCellPrefab);
            cellRect = cell.GetComponent<RectTransform>();
            
            // Set it's parent to the content of the scrollviewhere.
            cellRect.SetParent(staticImgSelection);
            
            // Takes the space out of menus bigger than scroll view space
            cellRect.anchorMax = cellRect.anchorMin = new Vector2(0.5f,1f);

            // Set it's position based on it's current number in list.
            cellRect.anchoredPosition = new Vector2(0,-10 * (i+1) - 100 * (i));

            
            // Set cell member variables.
            dsi = cell.GetComponent<DragableSelectionImages>();
            dsi.rightClickAction += RightClickOnImageSelectionCell;
            dsi.Init(miscImages[i], this);
        }
        // The content height matches the cell spacing: three images give 3*110+10 = 340, ending 10
        // units below the last cell's bottom at -330.
        frontMiscImgSelection.sizeDelta = staticImgSelection.sizeDelta = new Vector2(0, miscImages.Length * 110 + 10);


        var miscPrefabs = Level.Instance.graphicsSet.miscPrefabs;
        for (var i = 0; i < miscPrefabs.Length; i++)
        {
            // Create game object for selection cell
            var cell = Instantiate(prefabs.prefabSelectionCellPrefab);
            var cellRect = cell.GetComponent<RectTransform>();
            
            // Set it's parent to the content of the scrollviewhere.
            cellRect.SetParent(prefabSelection);
            
            // Takes the space out of menus bigger than scroll view space
            cellRect.anchorMax = cellRect.anchorMin = new Vector2(0.5f
                ,1f);

            // Set it's position based on it's current number in list.
            cellRect.anchoredPosition = new Vector2(0,-10 * (i+1) - 100 * (i));

            
            // Set cell member variables.
            var dsi = cell.GetComponent<DragableSelectionMiscPrefabs>();
            dsi.Init(miscPrefabs[i],this);
        }
        prefabSelection.sizeDelta = new Vector2(0, miscPrefabs.Length * 110 + 10);

        var sortingLayerNames = new List<string>();
        // Only layers that SortingLayer.IsValid accepts are kept, so the dropdown shows the same
        // layers as sortingLayers, in the same order.
        foreach (var lay in SortingLayer.layers.Where(lay => SortingLayer.IsValid(lay.id)))
        {
            sortingLayers.Add(lay);
            sortingLayerNames.Add(lay.name);
        }
        
        layerDropdown.AddOptions(sortingLayerNames);
    }
    
    /// <summary>
    /// Stores the chosen level, then reloads the current scene, so Awake reads the new level back
    /// out of PlayerPrefs.
    /// </summary>
    public void LoadButtonPressed()
    {
        PlayerPrefs.SetInt("PP_LEVEL_LOADED", currentLevel);

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    //Below is from selectable.
    public ISelectable Selection
    {
            get { return _selection; }
            // Deselects the old value before selecting the new one. Assigning the same value does
            // nothing, and assigning null only deselects.
            set
            {
                if (_selection == value) return;
                
                if (_selection != null)
                {
                    _selection.Selected = false;
                }
                
                _selection = value;

                if (value == null) return;
                
                _selection.Selected = true;
                
                // Selecting something while the inspector is open confirms and closes it, keeping
                // the edits made so far.
                if (IsInspecting)
                {
                    InspectConfirm();
                }
            }
    }

    /// <summary>
    /// Empty text gives level 1. Text that does not parse gives 0, because int.TryParse sets its
    /// out value to 0 on failure, so "abc" becomes 0. Each change restarts a three-second timer.
    /// </summary>
    public void OnLevelNumberValueChange(string newText)
    {
        currentLevel = 1;
        if (newText != string.Empty)
            int.TryParse(newText, out currentLevel);

        timeToRevert = Time.time + 3;
    }

    private void Update()
    {
        // Once the timer expires without a load, the field and currentLevel go back to the stored
        // level and the timer is disarmed again.
        if (timeToRevert >= Time.time) return;
        timeToRevert = float.MaxValue;
        currentLevel = PlayerPrefs.GetInt("PP_LEVEL_LOADED", 1);
        levelNumberInputField.text = currentLevel.ToString();
    }

    ////Inspector
    //From Inspect transform.
    public bool IsInspecting { get { return TransformData != null; } }
    
    /// <summary>
    /// Setting this shows the inspector panel and hides the added-images panel, or the reverse for
    /// null. A non-null value also clears Selection.
    /// </summary>
    private ITransformData TransformData
    {
        get
        {
            return _transformData;
        }
        set
        {
            _transformData = value;
            inspector.SetActive(value != null);
            addedImages.SetActive(value == null);
            if (value != null)
                Selection = null;
        }
    }

    /// <summary>
    /// Shows the image-specific part of the inspector only while a sprite renderer is being
    /// inspected.
    /// </summary>
    private ISpriteRendererData SpriteRendererData
    {
        get
        {
            return _spriteRendererData;
        }
        set
        {
            _spriteRendererData = value;
            imagesInspector.SetActive(value != null);
        }
    }

    //This method is a fallback for other methods in this class to set the inspector to a new transform,
    //since the sprite inspector has priority over the transform inspector.
    public void Inspect(ITransformData transformData)
    {
        // Must run before the snapshot below, since assigning TransformData clears Selection, and
        // clearing Selection does not close the inspector.
        TransformData = transformData;

        // ignoreInput stays set while the fields are filled, so their change callbacks do not
        // write the displayed values back.
        ignoreInput = true;
        posXField.text = transformData.Position.x.ToString();
        posYField.text = transformData.Position.y.ToString();
        scaleXField.text = transformData.Scale.x.ToString();
        scaleYField.text = transformData.Scale.y.ToString();
        rotationField.text = transformData.Rotation.ToString();
        
        oldValues = new Model.MiscImage();
        oldValues.rotation = transformData.Rotation;
        oldValues.scaleX = transformData.Scale.x;
        oldValues.scaleY = transformData.Scale.y;
        oldValues.x = transformData.Position.x;
        oldValues.y = transformData.Position.y;
        ignoreInput = false;
    }

    /// <summary>
    /// Replaces the sprite of the inspected image only if its renderer is found in
    /// LevelImages.frontImages or staticImages. It also renames that entry's stored data to the
    /// sprite's name. Nothing happens if no image is being inspected or the renderer is in neither
    /// list.
    /// </summary>
    public void RightClickOnImageSelectionCell(Sprite sprite)
    {
        if (sprite == null) return;
        if (SpriteRendererData == null) return;

        var mi = LevelImages.frontImages.FirstOrDefault(t => t.second == SpriteRendererData.Renderer);

        if (mi != null)
        {
            mi.first.name = sprite.name;
        }
        else
        {
            mi = LevelImages.staticImages.FirstOrDefault(t => t.second == SpriteRendererData.Renderer);

            if (mi != null)
            {
                mi.first.name = sprite.name;
            }
        }

        if (mi == null) return;

        SpriteRendererData.Renderer.sprite = sprite;
        selectedImage.sprite = sprite;
    }

    /// <summary>
    /// With neither flag set, the clicked image is opened in the inspector. Otherwise values are
    /// copied from the clicked image onto the one already open. Colour takes priority over
    /// transform, and a transform copy brings over scale and rotation but not position.
    /// </summary>
    public void HandleRightClick(ITransformData transformData, ISpriteRendererData spriteRendererData, bool copyTransform, bool copyColor)
    {
        if (!copyTransform && !copyColor)
        {
            InspectImage(transformData,spriteRendererData);
            return;
        }

        if (copyColor)
        {
            //Copy the color
            this.SpriteRendererData.Renderer.color = spriteRendererData.Color;
            this.SpriteRendererData.Color = spriteRendererData.Color;
            colorPicker.color = spriteRendererData.Color;
        }
        else
        {
            //Copy the transform
            DelegateScale = transformData.Scale;
            DelegateRotation = transformData.Rotation;
        }
    }

    /// <summary>
    /// Calls Inspect first so oldValues exists before the layer fields are added to it. If the
    /// renderer's layer is not in sortingLayers, FindIndex returns -1 for the dropdown.
    /// </summary>
    public void InspectImage(ITransformData transformData, ISpriteRendererData spriteRendererData)
    {
        Inspect(transformData);

        ignoreInput = true;
        SpriteRendererData = spriteRendererData;

        ///Layering
        //Layer Order
        layerOrder = spriteRendererData.LayerOrder;
        layerField.text = layerOrder.ToString();
        //Layer
        layerDropdown.value = sortingLayers.FindIndex(x => x.id == spriteRendererData.Layer);
        
        //Color
        InspectorColor = spriteRendererData.Color;
        oldColor = spriteRendererData.Color;
        
        oldValues.layerOrderIndex = spriteRendererData.LayerOrder;
        oldValues.sortingLayerID = spriteRendererData.Layer;

        //Which image is being viewed is set
        selectedImage.sprite = spriteRendererData.Image;
        selectedImage.color = spriteRendererData.Color;
        ignoreInput = false;
    }

    /// <summary>
    /// Switching tabs confirms any open inspector and clears the selection. Reporting the current
    /// tab again does nothing.
    /// </summary>
    public void SelectionTabChanged(int index)
    {
        if (index == currentTabIndex) return;
        currentTabIndex = index;
        
        if (IsInspecting)
            InspectConfirm();

        Selection = null;
    }

    /// <summary>
    /// Restores every snapshotted value, then closes both inspectors. TransformData is used without
    /// a null check, so this expects the inspector to be open.
    /// </summary>
    public void InspectorCancel()
    {
        if (SpriteRendererData != null)
        {
            SpriteRendererData.Color = oldColor;
            SpriteRendererData.LayerOrder = oldValues.layerOrderIndex;
            SpriteRendererData.Layer = oldValues.sortingLayerID;
        }
        
        TransformData.Position = new Vector2(oldValues.x,oldValues.y);
        TransformData.Rotation = oldValues.rotation;
        TransformData.Scale = new Vector2(oldValues.scaleX,oldValues.scaleY);
        TransformData = null;
        SpriteRendererData = null;
    }
    
    /// <summary>
    /// Changes were already written live by the field callbacks, so confirming only closes the
    /// transform inspector.
    /// </summary>
    public void InspectConfirm()
    {
        TransformData = null;
    }

    /// <summary>
    /// Centres the camera on the inspected object while keeping the camera's own z, so the view
    /// distance does not change.
    /// </summary>
    public void InspectorFocus()
    {
        var position = TransformData.Position;
        var position1 = cam.transform.position;
        cam.transform.position = new Vector3(position.x, position.y, position1.z);
    }

    public void InspectorDelete()
    {
        // Deletes the object, then drops both references so the panels close.
        TransformData.Delete();
        TransformData = null;
        SpriteRendererData = null;
    }

    /// <summary>
    /// The picker only supplies RGB here; alpha is kept from the current colour because the alpha
    /// field and slider own it.
    /// </summary>
    public void OnColorPickerChange(Color newColor)
    {
        if (ignoreInput) return;
        newColor.a = _inspectorColor.a;
        InspectorColor = newColor;
    }
    
    /// <summary>
    /// Accepts 0–255 and maps it to 0–1, so 128 gives about 0.502. Empty text counts as 0, because
    /// TryParse leaves intValue at 0. Anything else, such as "300", resets the field from the
    /// current alpha, so an alpha of 0.5 shows 127.
    /// </summary>
    public void OnAlphaTextChange(string newText)
    {
        if (ignoreInput) return;
        int intValue = newText.Equals(string.Empty) ? 0 : -1;
        if (int.TryParse(newText, out intValue) || newText.Equals(string.Empty))
        {
            if (intValue >= 0 && intValue <= 255)
            {
                var newColor = InspectorColor;
                newColor.a = intValue / 255f;
                InspectorColor = newColor;
                return;
            }
        }

        alphaField.text = ((int)(InspectorColor.a * 255f)).ToString();
    }

    public void OnAlphaSliderTextChange()
    {
        if (ignoreInput) return;
        var newColor = InspectorColor;
        newColor.a = alphaSlider.value;
        InspectorColor = newColor;
    }

    /// <summary>
    /// Returns early when the value has not changed, which stops the updates it triggers in the
    /// alpha field and slider from setting it again. Otherwise it pushes the colour to every
    /// control, the preview image and the inspected renderer.
    /// </summary>
    public Color InspectorColor
    {
            get { return _inspectorColor; }
            set
            {
                if (_inspectorColor == value) return;
                _inspectorColor = value;

                colorPicker.color = value;
                colorPicker.Show(value);
                alphaField.text = ((int) (value.a * 255f)).ToString();
                alphaSlider.value = value.a;
                selectedImage.color = value;
                
                if (SpriteRendererData != null)
                    SpriteRendererData.Color = value;
            }
    }

    /// <summary>
    /// Empty text sets order 0 and writes "0" back to the field. Text that does not parse restores
    /// the last valid order.
    /// </summary>
    public void OnLayerInputFieldChange(string newText)
    {
        if (ignoreInput) return;
        int intValue = 0;
        if (int.TryParse(newText, out intValue) || newText.Equals(string.Empty))
        {
            layerOrder = intValue;
            if (newText.Equals(string.Empty))
                layerField.text = "0";
            
            if (SpriteRendererData != null)
                SpriteRendererData.LayerOrder = layerOrder;
        }
        else
        {
            layerField.text = layerOrder.ToString();
        }
    }

    /// <summary>
    /// Also remembers the chosen layer in the static lastSortingLayerID. This expects a sprite
    /// renderer to be open, since it is used without a null check.
    /// </summary>
    public void OnLayerDropdownChange(int num)
    {
        lastSortingLayerID = sortingLayers[num].id; 
        SpriteRendererData.Layer = lastSortingLayerID;
    }
    
    /// <summary>
    /// Both fields are re-read whichever one changed. A field that fails to parse becomes 0
    /// (TryParse's failure value) and is rewritten, so "1a" shows 0.
    /// </summary>
    public void OnPositionInputFieldChange(string newText)
    {
        if (ignoreInput) return;
        Vector2 fieldDelegate = new Vector2();
        if (!float.TryParse(posXField.text, out fieldDelegate.x))
        {
            if (posXField.text.Equals(string.Empty))
                fieldDelegate.x = 0;

            posXField.text = fieldDelegate.x.ToString();
        }

        if (!float.TryParse(posYField.text, out fieldDelegate.y))
        {
            if (posYField.text.Equals(string.Empty))
                fieldDelegate.y = 0;

            posYField.text = fieldDelegate.y.ToString();
        }

        TransformData.Position = fieldDelegate;
    }

    /// <summary>
    /// Lets code move the object and the fields together, with ignoreInput set so the field
    /// callbacks do not fire back.
    /// </summary>
    public Vector2 DelegatePosition
    {
        get
        {
            return TransformData.Position;
        }
        set
        {
            if (TransformData.Position == value) return;
            
            ignoreInput = true;
            TransformData.Position = value;
            posXField.text = value.x.ToString();
            posYField.text = value.y.ToString();
            ignoreInput = false;
        }
    }

    /// <summary>
    /// Text that does not parse, or empty text, sets rotation to 0 and rewrites the field to "0".
    /// </summary>
    public void OnRotationFieldChange(string newText)
    {
        if (ignoreInput) return;
        var fieldDelegate = 0f;
        if (!float.TryParse(newText, out fieldDelegate))
        {
            if (newText.Equals(string.Empty))
                fieldDelegate = 0;

            rotationField.text = fieldDelegate.ToString();
        }

        TransformData.Rotation = fieldDelegate;
    }

    /// <summary>
    /// Sets the rotation and field together, with no equality check, unlike DelegatePosition.
    /// </summary>
    public float DelegateRotation
    {
        get
        {
            return TransformData.Rotation;
        }
        set
        {
            ignoreInput = true;
            TransformData.Rotation = value;
            rotationField.text = value.ToString();
            ignoreInput = false;
        }
    }

    /// <summary>
    /// Works like the position handler. Either axis that fails to parse becomes 0, which sets that
    /// axis's scale to 0.
    /// </summary>
    public void OnScaleFieldChange()
    {
        if (ignoreInput) return;
        Vector2 fieldDelegate = new Vector2();
        if (!float.TryParse(scaleXField.text, out fieldDelegate.x))
        {
            if (scaleXField.text.Equals(string.Empty))
                fieldDelegate.x = 0;

            scaleXField.text = fieldDelegate.x.ToString();
        }

        if (!float.TryParse(scaleYField.text, out fieldDelegate.y))
        {
            if (scaleYField.text.Equals(string.Empty))
                fieldDelegate.y = 0;

            scaleYField.text = fieldDelegate.y.ToString();
        }

        TransformData.Scale = fieldDelegate;
    }

    /// <summary>
    /// HandleRightClick uses this to copy scale while keeping the fields in step.
    /// </summary>
    public Vector2 DelegateScale
    {
        get
        {
            return TransformData.Scale;
        }
        set
        {
            ignoreInput = true;
            TransformData.Scale = value;
            scaleXField.text = value.x.ToString();
            scaleYField.text = value.y.ToString();
            ignoreInput = false;
        }
    }

    /// <summary>
    /// Flips the ground layer on or off. When it is turned off, static images on a sorting layer
    /// after "Behind Player" in sortingLayers are hidden. With layers [Background, Behind Player,
    /// Front], idx is 1, so a Front image (index 2) is hidden and a Background image (0) stays
    /// shown.
    /// </summary>
    public void ToggleFrontGround()
    {
        var layerActive = !groundLayer.activeInHierarchy;
        
        groundLayer.SetActive(layerActive);

        // If no layer is named "Behind Player", idx is -1, so turning the layer off hides every
        // static image whose layer is found.
        var idx = sortingLayers.FindIndex(x => x.name.Equals("Behind Player"));

        foreach (var tuple in LevelImages.staticImages)
        {
            if (layerActive)
            {
                tuple.second.gameObject.SetActive(true);
            }
            else
            {
                var gameObjectLayerIdx = sortingLayers.FindIndex(x => x.id == tuple.second.sortingLayerID);
                
                //If the background layer is above behind player, we want this to be disabled
                if (gameObjectLayerIdx > idx)
                {
                    tuple.second.gameObject.SetActive(false);
                    continue;
                }
                
                tuple.second.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Flag set by ToggleSnap for whatever reads it.
    /// </summary>
    internal bool snap = false;
    public void ToggleSnap(bool toggle)
    {
        snap = toggle;
    }

    /// <summary>
    /// Shows or hides the overlay grid object held by the LevelImages instance.
    /// </summary>
    public void ToggleOverlayGrid(bool toggle)
    {
        LevelImages.instance.overlayGrid.SetActive(toggle);
    }
}
