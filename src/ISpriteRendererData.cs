/*
 * Sprite renderer access: image, color, sorting order, layer and the renderer itself.
 */
using UnityEngine;

public interface ISpriteRendererData
{
    Sprite Image { get; }
    Color Color { set; get; }
    int LayerOrder { set; get; }
    int Layer { set; get; }
    SpriteRenderer Renderer { get; }
}
