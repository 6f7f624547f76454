/*
 * Base for palette items: pressing one makes it the manager's Selection, while subclasses define
 * what placing it creates and how selection looks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class DragableSelection : MonoBehaviour, ISelectable
{
    internal CreatorManager mngr;


    public abstract void PrefabPlaced(Coordinates coor);
    public abstract bool Selected
    {
        set;
    }


    public void ButtonPressed()
    {
        mngr.Selection = this;
    }
}
