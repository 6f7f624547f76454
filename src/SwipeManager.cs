/*
 * Pages through the child panels of pagesParent, moving by touch swipe or by the left and right
 * buttons and wrapping at both ends. Update turns a released touch into a one-frame Direction
 * flag. LateUpdate calls Center, which first calls SetTarget to step currentTarget and then eases
 * this transform by the current page's x, firing Centered once per change. CurrentTargetChanged
 * lets listeners react, and it also deactivates pages that are no longer neighbours. Pages left
 * behind are turned off after centering completes.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Bit values, so Direction can be built with |= and tested with a mask in IsSwiping.
/// </summary>
public enum SwipeDirection : byte
{
    None    = 0,
    Right   = 1 << 0,
    Left    = 1 << 1
}

public class SwipeManager : MonoBehaviour
{
    /// <summary>
    /// Minimum horizontal touch travel, in screen pixels, for a release to count as a swipe: 60
    /// passes the default 50, 40 does not.
    /// </summary>
    public float swipeResistanceX = 50;
    public Transform pagesParent;
    /// <summary>
    /// Filled in child order in Awake, and that order decides next and previous. The Pet Room may
    /// drop its last entry.
    /// </summary>
    internal List<Transform> targets;
    internal Transform currentTarget;
    private static SwipeManager _instance;
    internal CenteredEvent Centered = new CenteredEvent();
    internal TargetChangedEvent CurrentTargetChanged = new TargetChangedEvent();

    public SwipeDirection Direction { get; set; }

    private Vector2 _touchPosition;
    private Vector2 _deltaSwipe;
    private Touch _touch;
    private bool _canSwipe;
    /// <summary>
    /// Writes are ignored while a cutscene is in progress, so the earlier value stays.
    /// </summary>
    internal bool CanSwipe
    {
        get
        {
            return _canSwipe;
        }
        set
        {
            if (!CutsceneManager.IsInProgress) _canSwipe = value; 
        }
    }
    /// <summary>
    /// Pages passed since the last centering. They can still be visible during the slide, and
    /// DisableLeftovers turns them off.
    /// </summary>
    private List<Transform> previousTargets;
    internal bool isEnabled = true;
    /// <summary>
    /// Keeps Centered to one call per target change instead of one every frame after settling.
    /// </summary>
    private bool _wasCenteredInvoked;

    private void Awake()
    {
        targets = new List<Transform>();
        previousTargets = new List<Transform>();

        for (int i = 0; i < pagesParent.childCount; i++)
        {
            Transform child = pagesParent.GetChild(i);
            targets.Add(child);
        }

        CurrentTargetChanged.AddListener(OnCurrentTargetChanged);
    }
    
    private void OnEnable()
    {
        // In the Pet Room, when every pet is owned, the last page is dropped. The count check
        // stops a later OnEnable from removing another page.
        if (gameObject.name.Equals("Pet Room") && CognitoWrapper.AreAllPetsOwned() && targets.Count == pagesParent.childCount)
            targets.RemoveAt(targets.Count - 1);
        
        CanSwipe = true;
        // Resumes on the page that was current when the object was disabled; on the first enable
        // this is the first page.
        currentTarget = currentTarget ?? targets[0];
        currentTarget.gameObject.SetActive(true);
        CurrentTargetChanged.Invoke(currentTarget, null);

        // Snaps straight into place rather than easing, so re-enabling shows the current page
        // without a slide.
        Vector2 newPosition = transform.position - new Vector3(currentTarget.position.x, transform.position.y);
        transform.position = newPosition;
    }

    private void Update()
    {
        // Reset each frame, so a swipe is reported for exactly one frame.
        Direction = SwipeDirection.None;

        if (IsTouchDown())
            _touchPosition = GetTouchPosition();
        
        if (IsTouchUp())
        {
            // Start minus end. With start 100 and end 300 the delta is -200, reported as Left;
            // with start 300 and end 100 it is reported as Right.
            _deltaSwipe = _touchPosition - GetTouchPosition();
            
            if (Mathf.Abs(_deltaSwipe.x) > swipeResistanceX)
                Direction |=  _deltaSwipe.x < 0 ? SwipeDirection.Left : SwipeDirection.Right;
        }
    }

    private void LateUpdate()
    {
        Center();
    }

    #region Swipe
    public bool IsSwiping(SwipeDirection dir)
    {
        if (!isEnabled) return false;

        // Swipes count only when the camera is within 0.5 units of the current page, so swipes
        // made during a slide are ignored.
        if (Camera.main.transform.position.x.IsApproximatelyEqual(currentTarget.position.x, 0.5f))
        {
            return (Direction & dir) == dir;
        }
        else return false;
    }
    #endregion

    #region Touch
    private bool IsTouchDown()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch is tracked. It is cached so GetTouchPosition can read it later
            // in the same frame.
            _touch = Input.GetTouch(0);
            return _touch.phase == TouchPhase.Began;
        }

        return false;
    }

    /// <summary>
    /// Checks if the touch was released.
    /// </summary>
    private bool IsTouchUp()
    {
        if (Input.touchCount > 0)
        {
            _touch = Input.GetTouch(0);
            return _touch.phase == TouchPhase.Ended;
        }

        return false;
    }

    /// <summary>
    /// Returns the current touch position.
    /// </summary>
    private Vector2 GetTouchPosition()
    {
        // Reads the touch cached this frame by IsTouchDown or IsTouchUp.
        if (Input.touchCount > 0)
            return _touch.position;
        
        return Vector2.zero;
    }
    #endregion

    #region Targets
    public void SetTarget(bool leftButtonPressed = false, bool rightButtonPressed = false)
    {
        if (CanSwipe)
        {
            // A Left swipe or the right button moves to the next page and wraps from last to
            // first: with 4 pages, index 3 goes to 0.
            if (IsSwiping(SwipeDirection.Left) || rightButtonPressed)
            {
                Transform previousTarget = currentTarget;

                currentTarget = targets.IndexOf(currentTarget) < targets.Count - 1
                    ? targets[targets.IndexOf(currentTarget) + 1]
                    : targets[0];

                SetTargetPosition(SwipeDirection.Left);

                CurrentTargetChanged.Invoke(currentTarget, previousTarget);
                _wasCenteredInvoked = false;
            }
        }

        if (CanSwipe)
        {
            // A Right swipe or the left button moves back and wraps from the first page to the
            // last.
            if (IsSwiping(SwipeDirection.Right) || leftButtonPressed)
            {
                Transform previousTarget = currentTarget;

                currentTarget = targets.IndexOf(currentTarget) > 0
                    ? targets[targets.IndexOf(currentTarget) - 1]
                    : targets[targets.Count - 1];

                SetTargetPosition(SwipeDirection.Right);

                CurrentTargetChanged.Invoke(currentTarget, previousTarget);
                _wasCenteredInvoked = false;
            }
        }
    }

    /// <summary>
    /// Places the new current page beside the page fetched from the circular neighbour lookup,
    /// offset by that page's first child width minus 10. Going next from a page at x 0 with width
    /// 800 puts the new page at 790; going back puts it at -790.
    /// </summary>
    private void SetTargetPosition(SwipeDirection direction)
    {
        RectTransform currentTargetRT = (RectTransform)currentTarget;
        CircularList<Transform> targetsCircular = new CircularList<Transform>(targets);
        RectTransform targetRT;
        int multiplier;

        if (direction == SwipeDirection.Left)
        {
            targetRT = (RectTransform)targetsCircular.GetPrevious(currentTarget);
            multiplier = 1;
        }
        else
        {
            targetRT = (RectTransform)targetsCircular.GetNext(currentTarget);
            multiplier = -1;
        }
        
        RectTransform trophiesParentRT = targetRT.GetChild(0).GetComponent<RectTransform>();

        if (currentTargetRT.anchoredPosition.x != targetRT.anchoredPosition.x + multiplier * trophiesParentRT.rect.width) {
            currentTargetRT.anchoredPosition =  new Vector2(targetRT.anchoredPosition.x + multiplier * (trophiesParentRT.rect.width - 10), currentTargetRT.anchoredPosition.y);
        }
    }
    #endregion

	#region Centering
	/// <summary>
	/// Centers the camera to the current target room.
	/// </summary>
	private void Center()
    {
        // Polled every frame, so a swipe detected in Update is applied here in the same frame.
        SetTarget();

        Vector2 newPosition = transform.position - new Vector3(currentTarget.position.x, transform.position.y);
        // Covers 5 × deltaTime of the remaining distance each frame, about 8% per frame at 60 fps.
        transform.position = Vector2.Lerp(transform.position, newPosition, Time.deltaTime * 5);

        if (!_wasCenteredInvoked)
        {
            if (transform.position.x.IsApproximatelyEqual(newPosition.x, 0.005f))
            {
                Centered.Invoke(currentTarget);
                _wasCenteredInvoked = true;
            }
        }
    }
	#endregion
    
    #region Event handling
    private void OnCurrentTargetChanged(Transform current, Transform previous)
    {
        if (previous != null && !previousTargets.Contains(previous))
            previousTargets.Add(previous);

        // Turns off remembered pages more than one step from the new page. The Count - 1 bound
        // treats the first and last pages as neighbours: with 5 pages, indices 0 and 4 differ by 4
        // and stay active.
        for (int i = 0; i < previousTargets.Count; i++)
        {
            if (previousTargets[i] != currentTarget)
                if (Mathf.Abs(targets.IndexOf(previousTargets[i]) - targets.IndexOf(currentTarget)) > 1)
                    if (Mathf.Abs(targets.IndexOf(previousTargets[i]) - targets.IndexOf(currentTarget)) < targets.Count - 1)
                        previousTargets[i].gameObject.SetActive(false);
        }

        current.gameObject.SetActive(true);

        // Leftovers are turned off only once the slide finishes, so the outgoing page stays
        // visible while moving.
        Centered.AddListener(DisableLeftovers);
    }

    private void DisableLeftovers(Transform target)
    {
        Centered.RemoveListener(DisableLeftovers);
        
        previousTargets.ForEach(t => 
        {
            // The current page stays active even if it was recorded earlier as a previous page.
            if (t != currentTarget) t.gameObject.SetActive(false);
        });
        
        previousTargets.Clear();
    }

    public void LeftPressed()
    {
        SetTarget(leftButtonPressed: true);
    }

    public void RightPressed()
    {
        SetTarget(rightButtonPressed: true);
    }
    #endregion
    
    internal class TargetChangedEvent : UnityEvent<Transform, Transform> { }
    internal class CenteredEvent : UnityEvent<Transform> { }
}
