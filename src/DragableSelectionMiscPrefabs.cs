/*
 * Palette entry for a plain GameObject prefab, labelled with its name. Selection toggles its
 * Outline, and placing it hands the prefab to LevelImages, ignoring the coordinates.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragableSelectionMiscPrefabs : DragableSelection
{
    bool _selected;
    GameObject prefab;


    public override bool Selected
    {
        set
        {
            _selected = value;
            GetComponent<Outline>().enabled = value;
        }
    }


    public override void PrefabPlaced(Coordinates coor)
    {
        LevelImages.NewPrefab(prefab);
    }
    public void Init(GameObject pref, CreatorManager mngr)
    {
        this.prefab = pref;
        this.mngr = mngr;
        GetComponentInChildren<Text>().text = pref.name;
    }
}
