/*
 * Asset holding one background sprite, creatable from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Background By Area", menuName = "FENVOZO/Background By Area")]
public class BackgroundByArea : ScriptableObject
{
    public Sprite backgroundImage;
}
