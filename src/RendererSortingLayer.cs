using UnityEngine;

/// <summary>
/// Sets the sorting layer and order of a renderer that has no such setting in the inspector, such
/// as a LineRenderer. layerOrder may be changed at any time.
/// </summary>
public class RendererSortingLayer : MonoBehaviour
{
    public string sortingLayerName = "Default";
    public int layerOrder;

    private Renderer _renderer;

    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    private void LateUpdate()
    {
        _renderer.sortingLayerName = sortingLayerName;
        _renderer.sortingOrder = layerOrder;
    }
}
