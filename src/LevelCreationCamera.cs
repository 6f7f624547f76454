/*
 * Lets the level editor camera be dragged with the middle mouse button and zoomed with the scroll
 * wheel, unless ShouldAcceptInput is cleared.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class LevelCreationCamera : MonoBehaviour {
    Camera cam;
    float defaultX;

    Vector3 mouseStartScreenPos;
    Vector3 camStartWorldPos;

    internal bool ShouldAcceptInput = true;

    void Start() {
        cam = GetComponent<Camera>();
        defaultX = transform.position.x;
    }

    void Update() {
        if (!ShouldAcceptInput) return;

        // On press it records the cursor's screen position and the camera's position as the drag
        // origin.
        if (Input.GetMouseButtonDown(2)) {
            Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
            mouseStartScreenPos = Input.mousePosition;
            camStartWorldPos = transform.position;
        } else if (Input.GetMouseButton(2)) {
            Vector3 result = cam.ScreenToWorldPoint(Input.mousePosition);

            // Converting the stored screen point each frame keeps the grabbed world point under
            // the cursor: moving the cursor one world unit right moves the camera one unit left.
            Vector3 offset = cam.ScreenToWorldPoint(mouseStartScreenPos) - result;

            transform.position = camStartWorldPos + offset;
        }

        // Scrolling over UI is ignored; each scroll step changes the size by one, kept between 0.5
        // and 25.
        if (Mathf.Abs(Input.mouseScrollDelta.y) > 0.01f && !EventSystem.current.IsPointerOverGameObject()) {
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize - Input.mouseScrollDelta.y, 0.5f, 25);
        }
    }
}
