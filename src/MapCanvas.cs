/*
 * Scrolls the map camera vertically from pointer drags on a UI element, then lets it coast after
 * release. The drag callbacks record the start pointer and camera positions, move the camera by
 * the world-space offset and measure its velocity. Update applies that velocity with decay while
 * no drag is active, and a pointer press zeroes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapCanvas : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
{
    private Vector2 touchStartPos;
    private Vector3 camStartWorldPos;
    private float speed;
    private bool isDragging;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Pointer id 0 is the first touch and -1 the left mouse button, and both take the same
        // path.
        if (eventData.pointerId == 0) {
            touchStartPos = eventData.position;
            camStartWorldPos = MapCamera.Instance.transform.position;
            isDragging = true;
        }
        if (eventData.pointerId == -1) {
            touchStartPos = eventData.position;
            camStartWorldPos = MapCamera.Instance.transform.position;
            isDragging = true;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerId == 0)
        {
            // Start minus current world point moves the camera opposite the pointer, so the
            // content follows it: a pointer moving 2 units up gives -2 in y.
            Vector3 screenPosToWorld = MapCamera.Instance.Cam.ScreenToWorldPoint(touchStartPos) - MapCamera.Instance.Cam.ScreenToWorldPoint(eventData.position);
            float startPos = MapCamera.Instance.transform.position.y;
            MapCamera.Instance.SetY((camStartWorldPos + screenPosToWorld).y);
            // Velocity uses the camera's actual change after SetY, not the requested target.
            speed = (MapCamera.Instance.transform.position.y - startPos) / Time.deltaTime;
        }
        if (eventData.pointerId == -1)
        {
            Vector3 screenPosToWorld = MapCamera.Instance.Cam.ScreenToWorldPoint(touchStartPos) - MapCamera.Instance.Cam.ScreenToWorldPoint(eventData.position);
            float startPos = MapCamera.Instance.transform.position.y;
            MapCamera.Instance.SetY((camStartWorldPos + screenPosToWorld).y);
            speed = (MapCamera.Instance.transform.position.y - startPos) / Time.deltaTime;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.pointerId == 0)
        {
            isDragging = false;
        }
        if (eventData.pointerId == -1)
        {
            isDragging = false;
        }
    }

    void Update() {
        // Coasting stops once speed falls to 3 units per second or below, so a speed of 4 coasts
        // for six frames.
        if (!isDragging && Mathf.Abs(speed) > 3) {
            MapCamera.Instance.SetY(MapCamera.Instance.transform.position.y + speed * Time.deltaTime);
            speed *= 0.95f;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        speed = 0;
    }
}
