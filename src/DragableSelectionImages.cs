/*
 * A palette cell for a sprite. Selecting it toggles its Outline, placing it adds the sprite
 * through LevelImages.NewSprite, and a right click raises rightClickAction with the sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragableSelectionImages : DragableSelection, IPointerClickHandler
{
    private bool _selected;
    public override bool Selected
    {
        set
        {
            _selected = value;
            GetComponent<Outline>().enabled = value;
        }
    }

    private Sprite image;

    public override void PrefabPlaced(Coordinates coor)
    {
        LevelImages.NewSprite(image);
    }

    /// <summary>
    /// Init must run before any placement so that image is set, and it also shows the sprite on
    /// this cell's Image.
    /// </summary>
    public virtual void Init(Sprite sprite, CreatorManager mngr)
    {
        this.mngr = mngr;
        image = sprite;
        Image im = GetComponent<Image>();
        im.sprite = sprite;
    }

    public delegate void SelectionRightClick(Sprite sprite);
    public event SelectionRightClick rightClickAction;
    public void OnPointerClick(PointerEventData eventData)
    {
        // Left and middle clicks do nothing in this handler.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            if (rightClickAction != null)
            {
                rightClickAction(image);
            }
        }
    }
}
