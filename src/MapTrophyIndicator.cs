/*
 * Shows the graphic only while this area's trophy with the given number is uncollected, checked
 * once in Start.
 */
using UnityEngine;

public class MapTrophyIndicator : MonoBehaviour
{
    public GameObject graphic;
    public Area.Type area;
    public int trophy;

    private void Start()
    {
        if (!CognitoWrapper.WasTrophyCollected(area, trophy))
            graphic.SetActive(true);
        else
            graphic.SetActive(false);
    }
}
