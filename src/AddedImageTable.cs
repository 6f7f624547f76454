/*
 * Shows one of three lists of added level items in a scroll view, picked by a tab index. Start
 * shows tab 0. Tabs 0 and 1 fill the image cell pool from LevelImages.frontImages or
 * LevelImages.staticImages, and tab 2 fills the prefab cell pool from LevelImages.prefabs. Each
 * pool only grows: missing cells are cloned next to their template, spare ones are hidden, and the
 * other pool is hidden completely so that one list shows at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AddedImageTable : MonoBehaviour
{
    public GameObject imageCellTamplate;
    public GameObject prefabCellTemplate;
    public RectTransform scrollViewContent;
    internal List<AddedImageCell> imageCells = new List<AddedImageCell>();
    internal List<AddedPrefabCell> prefabCells = new List<AddedPrefabCell>();

    void Start()
    {
        SelectionTabChanged(0);
    }

    public void SelectionTabChanged(int tab)
    {
        // Any other tab value changes nothing and leaves the current list on screen.
        switch (tab)
        {
            case 0:
                SetUpImages(LevelImages.frontImages);
                break;
            case 1:
                SetUpImages(LevelImages.staticImages);
                break;
            case 2:
                SetUpPrefabs(LevelImages.prefabs);
                break;
        }
    }

    public void SetUpPrefabs(List<Tuple<Model.MiscPrefab, GameObject>> prefabs)
    {
        // The image pool is hidden first because only one list is shown at a time.
        imageCells.ForEach(x => x.gameObject.SetActive(false));
        // Clones are parented beside the template and kept for reuse, so the pool stays at the
        // largest list size seen so far.
        while (prefabs.Count > prefabCells.Count)
        {
            GameObject clone = Instantiate(prefabCellTemplate, prefabCellTemplate.transform.parent);
            prefabCells.Add(clone.GetComponent<AddedPrefabCell>());
        }
        int index = 0;
        foreach (AddedPrefabCell cell in prefabCells)
        {
            // Cells past the end of the list are hidden, not destroyed, so a later, longer list
            // can reuse them.
            if (index < prefabs.Count)
            {
                cell.gameObject.SetActive(true);
                cell.SetUp(prefabs[index]);
            }
            else
            {
                cell.gameObject.SetActive(false);
            }
            index++;
        }

        // Content height is 110 per row plus a 10 margin, so 3 prefabs give 110*3+10 = 340. A
        // width of 0 in sizeDelta leaves the width to the anchors.
        scrollViewContent.sizeDelta = new Vector2(0, (110f) * prefabs.Count + 10f);
    }

    public void SetUpImages(List<Tuple<Model.MiscImage, SpriteRenderer>> images)
    {
        prefabCells.ForEach(x => x.gameObject.SetActive(false));
        while (images.Count > imageCells.Count)
        {
            GameObject clone = Instantiate(imageCellTamplate, imageCellTamplate.transform.parent);
            imageCells.Add(clone.GetComponent<AddedImageCell>());
        }
        int index = 0;
        foreach (AddedImageCell cell in imageCells)
        {
            if (index < images.Count)
            {
                cell.gameObject.SetActive(true);
                cell.SetUp(images[index]);
            }
            else
            {
                cell.gameObject.SetActive(false);
            }
            index++;
        }

        // This uses the same sizing as the prefab list, so an empty list gives a height of 10.
        scrollViewContent.sizeDelta = new Vector2(0, (110f) * images.Count + 10f);
    }
}
