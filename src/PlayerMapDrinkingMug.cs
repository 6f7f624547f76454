/*
 * Holds the two mug sprites for the map player and switches between them. A static instance lets
 * animator behaviours reach it.
 */
using UnityEngine;

public class PlayerMapDrinkingMug : MonoBehaviour
{
    public static PlayerMapDrinkingMug instance;

    public SpriteRenderer holding;
    public SpriteRenderer drinking;

    private void Awake()
    {
        // Only the first instance to wake is kept, and later ones do not replace it.
        if (instance == null)
        {
            instance = this;
        }
    }
	
    /// <summary>
    /// Shows exactly one of the two mugs: true shows drinking, false shows holding.
    /// </summary>
    public void ToggleDrinking(bool enable)
    {
        drinking.gameObject.SetActive(enable);
        holding.gameObject.SetActive(!enable);
    }

    public void ToggleBoth(bool enable)
    {
        drinking.gameObject.SetActive(enable);
        holding.gameObject.SetActive(enable);
    }
}
