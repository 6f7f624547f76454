/*
 * Removal palette entry: placing it creates nothing, and Start takes the scene's
 * LevelCreatorUIManager as its manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragableSelectionRemoveImages : DragableSelectionImages
{
    public override void PrefabPlaced(Coordinates coor)
    {}

    void Start()
    {
        mngr = FindObjectOfType<LevelCreatorUIManager>();
    }
}
