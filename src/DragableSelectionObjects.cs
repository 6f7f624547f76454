/*
 * Palette entry for an object prefab. Init stores the data and manager and styles the button.
 * Selection swaps the label colour and the highlight background, and placement calls
 * LevelCreator.NewObject with the coordinates.
 */
using UnityEngine;
using UnityEngine.UI;
using static LCPrefabs;

public class DragableSelectionObjects : DragableSelection
{
    public GameObject selectBG;
    public ObjectPrefab data;

    internal LevelCreatorUIManager lcUIManager;
    private bool selected = false;

    public void Init(ObjectPrefab data, CreatorManager mngr)
    {
        this.data = data;
        this.mngr = mngr;
        lcUIManager = mngr as LevelCreatorUIManager;
        StetupMenuItem();
    }


    public override void PrefabPlaced(Coordinates coor)
    {
        LevelCreator.NewObject(coor, data);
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
        txt.text = data.editorSpriteStyle.name == "EditorSpriteStyle" ? data.type.ToString() : data.editorSpriteStyle.name;
        RectTransform rect = this.GetComponent<RectTransform>();

        // The size is rebuilt from the sprite's aspect at a height of 100 before the multiplier is
        // applied. A 2x1 sprite gives 200x100, and a multiplier of 0.5 makes it 100x50.
        Vector3 size = data.editorSprite.bounds.size;
        rect.sizeDelta = new Vector2(size.x / size.y * 100, 100);
        Vector2 sizedelta = rect.sizeDelta;
        sizedelta.x *= data.editorSpriteStyle.sizeMultiplier;
        sizedelta.y *= data.editorSpriteStyle.sizeMultiplier;
        rect.sizeDelta = sizedelta;

        // The style offset is added to the current anchored position, not set in place of it.
        Vector2 tmp = rect.anchoredPosition;
        tmp.x += data.editorSpriteStyle.offset.x;
        tmp.y += data.editorSpriteStyle.offset.y;
        rect.anchoredPosition = tmp;
    }
}
