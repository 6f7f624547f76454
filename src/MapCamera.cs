using System.Collections;
using UnityEngine;

/// <summary>
/// Map camera, attaches to the main camera. Provides a smooth scrolling to some point.
/// </summary>
public class MapCamera : MonoBehaviour
{
    public static MapCamera Instance { get; private set; }

    internal float minY, maxY;
    public static float MaxY = 0;

    private Transform followTarget;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Set up the limits depending on the screen aspect ratio.
    /// </summary>
    public void Initialize()
    {
        Cam = GetComponent<Camera>();
        // With the width fixed at 10.8 units, half the height is 10.8 / aspect / 2. A 9:16 screen
        // gives 9.6, which is 19.2 units tall.
        Cam.orthographicSize = 10.8f / Cam.aspect / 2; // stars with 10.8 x 19.2 resolution, automatically adjusts to screen resolutions
        // Cam must be set before SetMaxY, which reads its orthographicSize.
        SetMaxY();
        // This keeps the bottom screen edge at or above y = 0.
        minY = Cam.orthographicSize;
    }

    /// <summary>
    /// The camera component.
    /// </summary>
    public Camera Cam { get; private set; }

    /// <summary>
    /// Sets a Y axis while keeping in mind the limits of the camera.
    /// </summary>
    /// <param name="y"></param>
    public void SetY(float y)
    {
        var pos = transform.position;
        // Limits closer than 0.5 lock the camera, and moves under 0.05 are dropped, so a followed
        // target can settle up to that far off.
        if (Mathf.Abs(maxY - minY) < 0.5f || Mathf.Abs(pos.y - y) < 0.05f) return; // fix for weird movement
        pos.y = Mathf.Clamp(y, minY, maxY);
        transform.position = pos;
    }

    /// <summary>
    /// Get Y position of the camera that places an object at a given height of the screen.
    /// </summary>
    /// <param name="objPos">Position of an object to focus</param>
    /// <param name="screenPos">Percentage of a screen height where camera and object are</param>
    public float GetY(Vector3 objPos, float screenPos)
    {
        // screenPos 0 is the bottom edge and 1 is the top. With size 9.6 and screenPos 0.2, the
        // camera centre is 5.76 above the object.
        return objPos.y + (0.5f - screenPos) * (Cam.orthographicSize * 2);
    }

    /// <summary>
    /// Get the end point for the camera's movement up
    /// </summary>
    public float GetMaxY(Area.Type area = Area.Type.None)
    {
        var entrance = MapArea.GetInScene(area != Area.Type.None ? area : Zone.Active.LastUnlockedArea).hotspots.maxCameraY.position.y;
        var bottomScreenEdge = (transform.position.y + Cam.orthographicSize + 0.05f); // Upper edge of the screen with a bit of tolerance
        // Taking the larger value keeps the limit above the current view, so setting it never
        // pulls the camera down.
        return Mathf.Max(bottomScreenEdge, entrance);
    }

    /// <summary>
    /// Set the end point of the camera's movement up
    /// </summary>
    public static void SetMaxY(Area.Type area = Area.Type.None)
    {
        // This converts the top-edge limit to a camera centre. For example, a limit of 40 with
        // size 9.6 gives 30.4.
        Instance.maxY = Instance.GetMaxY(area) - Instance.Cam.orthographicSize;
    }

    /// <summary>
    /// Focuses on a point.
    /// </summary>
    /// <param name="target"></param>
    public static void Focus(Vector3 target)
    {
        Instance.SetY(target.y);
    }

    /// <summary>
    /// Smoothly follow an object
    /// </summary>
    /// <param name="target"></param>
    public void StartFollowing(Transform target, float delay = 0f)
    {
        followTarget = target;
        // Invoke resolves the method by name after the delay.
        Invoke("StartFollowCoroutine", delay);
    }

    private void StartFollowCoroutine()
    {
        StartCoroutine(FollowCoroutine());
    }

    /// <summary>
    /// Stop Follow mode
    /// </summary>
    public void StopFollowing()
    {
        followTarget = null;
        CancelInvoke("StartFollowCoroutine");
        // This stops every coroutine on this component, not only the follow loop.
        StopAllCoroutines();
    }

    /// <summary>
    /// Returns true if camera is in following mode.
    /// </summary>
    public static bool IsFollowing
    {
        get { return Instance.followTarget != null; }
    }

    private IEnumerator FollowCoroutine()
    {
        var startY = transform.position.y;
        var speed = 0f;
        while (true)
        {
            var endY = GetY(followTarget.transform.position, 0.2f);
            // The blend factor rises by deltaTime / 3 from the fixed start, reaching 1 after three
            // seconds. From then on the camera tracks the target at 20% of screen height.
            speed = Mathf.Clamp(speed + Time.deltaTime / 3, 0, 1);
            SetY(Mathf.Lerp(startY, endY, speed));
            yield return new WaitForEndOfFrame();
        }
    }
}
