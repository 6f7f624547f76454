/*
 * Attaches the touch-driven map scroller to this object when it starts.
 */
using UnityEngine;

public class MapCanvasScroller : MonoBehaviour {
    void Start() {
        gameObject.AddComponent<MapCanvasTouch>();
    }
}
