/*
 * Scrolls the map camera vertically by polling the first touch each frame, then coasts after
 * release. A drag starts only when the touch begins over a collider tagged Map. Movement then
 * shifts the camera by the world-space offset from the start point and records velocity, and after
 * the touch ends Update decays that velocity.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapCanvasTouch : MonoBehaviour
{
    private Vector2 touchStartPos;
    private Vector3 camStartWorldPos;
    private float speed;
    private bool isDragging;

    void Update() {
        if (Input.touchCount > 0) {
            Touch touch = Input.GetTouch(0);
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y));
            if (touch.phase == TouchPhase.Began) {
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit)) {
                    Debug.Log("Hit! " + hit.collider.tag);
                    // Returning here ends Update for this frame, so the coasting step below is
                    // skipped too.
                    if (!hit.collider.tag.Equals("Map")) {
                        return;
                    }
                    // Zeroing speed stops any coast left over from an earlier drag.
                    speed = 0;
                    touchStartPos = touch.position;
                    camStartWorldPos = MapCamera.Instance.transform.position;
                    isDragging = true;
                }
            }

            if (touch.phase == TouchPhase.Moved && isDragging)
            {
                Vector3 screenPosToWorld = MapCamera.Instance.Cam.ScreenToWorldPoint(touchStartPos) - MapCamera.Instance.Cam.ScreenToWorldPoint(touch.position);
                float startPos = MapCamera.Instance.transform.position.y;
                MapCamera.Instance.SetY((camStartWorldPos + screenPosToWorld).y);
                speed = (MapCamera.Instance.transform.position.y - startPos) / Time.deltaTime;
            }

            if (touch.phase == TouchPhase.Ended)
            {
                isDragging = false;
            }
        }

        if (!isDragging && Mathf.Abs(speed) > 3) {
            MapCamera.Instance.SetY(MapCamera.Instance.transform.position.y + speed * Time.deltaTime);
            speed *= 0.95f;
        }
    }
}
