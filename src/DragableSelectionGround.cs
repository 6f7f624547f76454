/*
 * Palette entry for a ground prefab. Init stores the prefab data and manager, then styles the
 * button from the prefab's editor sprite and style. Placing it asks LevelCreator for new ground at
 * the given coordinates. Selection tints the label with the highlight background's colour and
 * shows that background.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragableSelectionGround : DragableSelection
{
    public GameObject selectBG;
    public LCPrefabs.GroundPrefab data;

    internal LevelCreatorUIManager lcUIManager;
    private bool selected = false;

    public void Init(LCPrefabs.GroundPrefab data, CreatorManager mngr)
    {
        this.data = data;
        this.mngr = mngr;
        // Null when mngr is not a LevelCreatorUIManager.
        lcUIManager = mngr as LevelCreatorUIManager;
        StetupMenuItem();
    }


    public override void PrefabPlaced(Coordinates coor)
    {
        LevelCreator.NewGround(coor, data);
    }


    public override bool Selected
    {
        set
        {
            // The guard skips repeated sets, so the UI updates only when the state actually
            // changes.
            if (selected != value)
            {
                selected = value;

                GetComponentInChildren<Text>().color = value ? selectBG.GetComponent<Image>().color : Color.white;
                selectBG.SetActive(value);
            }
        }
    }

    void StetupMenuItem()
    {
        Image img = this.GetComponent<Image>();
        img.sprite = data.editorSprite;
        img.preserveAspect = true;
        Text txt = this.GetComponentInChildren<Text>();
        // A style still named EditorSpriteStyle falls back to the ground type's name as the label.
        txt.text = data.editorSpriteStyle.name == "EditorSpriteStyle" ? data.type.ToString() : data.editorSpriteStyle.name;
        RectTransform rect = this.GetComponent<RectTransform>();
        Vector2 tmp = rect.sizeDelta;
        // Scales the size already on the RectTransform, so 100x50 with multiplier 1.5 becomes
        // 150x75.
        tmp.x *= data.editorSpriteStyle.sizeMultiplier;
        tmp.y *= data.editorSpriteStyle.sizeMultiplier;
        rect.sizeDelta = tmp;
        tmp = rect.anchoredPosition;
        tmp.x += data.editorSpriteStyle.offset.x;
        tmp.y += data.editorSpriteStyle.offset.y;
        rect.anchoredPosition = tmp;
    }
}
