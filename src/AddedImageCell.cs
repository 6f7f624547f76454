/*
 * Binds one editor list cell to a placed image. SetUp stores the image model and its
 * SpriteRenderer, registers them with the base prefab cell and shows the sprite as the cell's
 * picture. The sprite-renderer properties read from the renderer, and their setters write both the
 * renderer and the model so that a later save keeps the edit. Deleting is passed to LevelImages
 * and inspecting to LevelImagesUIManager.
 */
using System.Xml.Serialization;
#pragma warning disable 0618
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class AddedImageCell :  AddedPrefabCell, ISpriteRendererData {

    public Image myImage;

    private Model.MiscImage modelImg;
    internal SpriteRenderer visualImg;

	// Use this for initialization
	public void SetUp (Tuple<Model.MiscImage, SpriteRenderer> tuple) {
        modelImg = tuple.first;
        visualImg = tuple.second;

        base.SetUp(new Tuple<Model.MiscPrefab, GameObject>(modelImg, visualImg.gameObject));

        myImage.sprite = LevelImages.GetSprite(modelImg.name);
    }

    public override void Delete() {
        LevelImages.DeleteImage(modelImg);
    }

    public override void OnImageClick() {
        FindObjectOfType<LevelImagesUIManager>().InspectImage(this, this);
    }

    #region ISpriteRendererData

    public Sprite Image {
        get { return visualImg.sprite; }
    }

    public SpriteRenderer Renderer {
        get { return visualImg; }
    }

    public Color Color {
        get {
            return visualImg.color;
        }
        // The model keeps the color as an RGBA hex string with no leading '#'. NewImage in
        // LevelImages parses it back by adding the '#'.
        set {
            visualImg.color = value;
            modelImg.color = ColorUtility.ToHtmlStringRGBA(value);
        }
    }

    public int Layer {
        get {
            return visualImg.sortingLayerID;
        }
        set {
            visualImg.sortingLayerID = value;
            modelImg.sortingLayerID = value;
        }
    }

    public int LayerOrder {
        get {
            return visualImg.sortingOrder;
        }
        set {
            visualImg.sortingOrder = modelImg.layerOrderIndex = value;
        }
    }

    #endregion

}
