/*
 * Implements a time-freeze button and a drag-to-scroll camera that works only while the freeze is
 * on. OnClick either opens the shop, when no time stops were owned at Start and none have been
 * bought since, or flips IsActive and starts LerpTime to ease Time.timeScale toward 0 or back to
 * the scale captured in Start. While IsActive, Update follows a single finger or the mouse and
 * passes its phases to HandleTouch, which moves the camera vertically. The static flags IsActive,
 * _shouldShowBoostPopup and _shouldSubtractOne are shared by every instance, and
 * _shouldSubtractOne keeps its value from one scene load to the next.
 */
using System.Collections;
using System.Linq.Expressions;
using UnityEngine;

public class PressForTimeStop : MonoBehaviour
{
    public const int INTRODUCTION_LEVEL = 15;
    public static bool IsActive { get; private set; }

    public static bool WasIntroduced
    {
        // A stored key of any value, including 0 written by the setter, makes this true.
        get => CognitoWrapper.GetLevelScore(INTRODUCTION_LEVEL) >= 0 || PlayerPrefs.HasKey("TIMESTOP");
        set
        {
            PlayerPrefs.SetInt("TIMESTOP", value ? 1 : 0);
        }
    }

    public static bool _shouldShowBoostPopup;
    private float cameraHeight;
    private int cameraPixelHeight;

    private GameCamera camera;

    /// <summary>
    /// While false, activating the freeze neither needs nor consumes a time stop, so only the first
    /// activation after it is set true costs one.
    /// </summary>
    public static bool _shouldSubtractOne = true;
    public GameObject timeStopGraphics;
    
    /// <summary>
    /// -1 means no drag is being tracked; otherwise it holds the tracked finger's id, or 1337 for
    /// the mouse.
    /// </summary>
    private int touchID = -1;
    private Vector2 startPos;
    private Vector3 startCameraPos;
    private float actualGameTimeScale;
    
    void Awake()
    {
        IsActive = false;
    }

    void Start()
    {
        // Captured once, so that deactivating eases back to this scale rather than to whatever
        // scale the game has at that moment.
        actualGameTimeScale = GameManager.instance.gameTimeScale;
        
        camera = GameReferences.Instance.camera;
        // World height of the visible area; together with the pixel height it turns a drag in
        // pixels into world units.
        cameraHeight = camera.GetComponent<Camera>().orthographicSize * 2;
        cameraPixelHeight = camera.GetComponent<Camera>().pixelHeight;

        _shouldShowBoostPopup = TimeStop.Current == 0;
        TimeStop.ValueIncreased.AddListener(OnTimeStopsBought);
        IsActive = false;
        
        // On the first play of a level at or after the introduction level, once the introduction
        // level has a score other than -1, activation is made to cost a time stop again.
        if (!_shouldSubtractOne && ApplicationManager.TimesPlayedThisLevel == 1 && ApplicationManager.Instance.selectedLevelIndex >= INTRODUCTION_LEVEL &&
            CognitoWrapper.GetLevelScore(INTRODUCTION_LEVEL) != -1)
        {
            _shouldSubtractOne = true;
        }
    }

    private void OnDestroy()
    {
        // Without this the static event would keep a reference to this destroyed component and
        // call into it after a purchase.
        TimeStop.ValueIncreased.RemoveListener(OnTimeStopsBought);
    }
    
    private void Update()
    {
        if (!IsActive) return;
        
        if (touchID == -1)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    // Touches that start over UI are ignored, so pressing the button itself does
                    // not start a drag.
                    if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                    {
                        touchID = touch.fingerId;
                        HandleTouch(touch.position, TouchPhase.Began);
                        break;
                    }
                }
            }
            
            // Mouse
            if (Input.touchCount == 0 && Input.GetMouseButtonDown(0))
            {
                touchID = 1337;
                HandleTouch(Input.mousePosition, TouchPhase.Began);
            }

        }
        else if (touchID == 1337)
        {
            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(Input.mousePosition, TouchPhase.Ended);
            }
            else
            {
                // Every frame the button is still held counts as Moved, so the camera follows the
                // cursor even while the cursor is still.
                HandleTouch(Input.mousePosition, TouchPhase.Moved);
            }
        }
        else
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId == touchID)
                {
                    HandleTouch(touch.position, touch.phase);
                }
            }
        }
    }

    /// <summary>
    /// Positions are measured from where the drag began, not from the previous frame, so rounding
    /// errors do not build up over a long drag.
    /// </summary>
    private void HandleTouch(Vector2 screenPos, TouchPhase phase)
    {
        switch (phase)
        {
            case TouchPhase.Began:
            {
                if (timeStopGraphics.activeInHierarchy)
                    timeStopGraphics.SetActive(false);
                
                startPos = screenPos;
                startCameraPos = camera.transform.position;
                break;
            }
            
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
            {
                
                float distanceBetweenTouches = screenPos.y - startPos.y;
                // Example: cameraHeight 10 and cameraPixelHeight 1000, a drag up by 200 px moves
                // the camera down 2 units from its start; x and z keep their start values.
                Vector3 newCamPos = startCameraPos + new Vector3(
                                        0,
                                        -distanceBetweenTouches / cameraPixelHeight *
                                        cameraHeight);
                newCamPos.y = Mathf.Clamp(newCamPos.y, camera.minY, camera.maxY);
                camera.transform.position = newCamPos;
                
                break;
            }

            case TouchPhase.Ended:
            case TouchPhase.Canceled:
            {
                touchID = -1;
                break;
            }
        }
    }

    public void OnClick()
    {
        if (_shouldShowBoostPopup)
        {
            // Time is frozen right away while the shop is open, and IsActive is left unchanged.
            Time.timeScale = 0;
            ShopManager.OpenWithSection(ShopSection.TimeStops);
            GameReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Shop, true);
        }
        else if (!HintSystem.hintsEnabled)
        {
            // IsActive is flipped before the stock check.
            IsActive = !IsActive;

            if (IsActive)
            {
                if (TimeStop.Current > 0 || !_shouldSubtractOne)
                {
                    StartCoroutine(LerpTime(0, IsActive));

                    if (_shouldSubtractOne)
                    {
                        if (!timeStopGraphics.activeInHierarchy)
                            timeStopGraphics.SetActive(true);

                        TimeStop.Current--;
                        _shouldSubtractOne = false;
                    }
                }
            }
            else
            {
                StartCoroutine(LerpTime(actualGameTimeScale, IsActive));

                if (timeStopGraphics.activeInHierarchy)
                    timeStopGraphics.SetActive(false);
            }
        }
    }

    private IEnumerator LerpTime(float targetTimeScale, bool isStopping)
    {
        if (isStopping)
        {
            GameAudio.Instance.PlayTimeFreeze();
        }
        else
        {
            GameAudio.Instance.PlayTimeUnfreeze();
        }
        
        // The loop also ends when IsActive changes, so a later toggle stops this coroutine and the
        // new coroutine takes over.
        while (Time.timeScale != targetTimeScale && IsActive == isStopping)
        {
            if (!GameManager.IsPaused)
            {
                // Unscaled delta keeps the ease moving while timeScale nears 0. At 60 fps the
                // factor is about 0.033, so easing from 1 to 0 cuts the scale by about 3% each
                // frame until it is within 0.02, where it snaps.
                float newScale = Mathf.Lerp(Time.timeScale, targetTimeScale, 2f * Time.unscaledDeltaTime);
                GameManager.instance.gameTimeScale = newScale;
                Time.timeScale = newScale;
                
                if (Mathf.Abs(Time.timeScale - targetTimeScale) < 0.02f)
                {
                    Time.timeScale = targetTimeScale;
                }
            }

            // While the game is paused the loop keeps waiting without touching the scale.
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnTimeStopsBought()
    {
        // Once time stops have been bought, the next click toggles the freeze instead of opening
        // the shop.
        _shouldShowBoostPopup = false;
    }
}
