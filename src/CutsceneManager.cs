using UnityEngine;

/// <summary>
/// CutsceneManager is a Monobehaviour that creates a static instance
/// </summary>
public class CutsceneManager : MonoBehaviour
{
    public static CutsceneManager Instance { get; set; }
    public CutsceneOld ActiveCutscene { get; set; }

    public event System.Action OnCutsceneInterrupted;

    private void Awake()
    {
        // The first manager to wake keeps the static slot. Later ones never replace it.
        if (Instance == null)
            Instance = this;
    }

    private void InterruptCutsceneState()
    {
        if (OnCutsceneInterrupted != null)
            OnCutsceneInterrupted();
    }

    private void Update()
    {
        // Only the Began phase of the first touch counts, so one tap fires once and holding does
        // not repeat.
        if (Input.touchCount > 0)
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                InterruptCutsceneState();
            }

    }

    /// <summary>
    /// Check if a cutscene should play on a certain timing
    /// </summary>
    /// <param name="timing"></param>
    /// <returns></returns>
    public static bool ShouldPlay(CutsceneOld.Timing timing)
    {
        // Throws a NullReferenceException if no manager has run Awake.
        return Instance.ShouldPlayInScene(timing);
    }

    /// <summary>
    /// Check if a cutscene should play on a certain timing
    /// </summary>
    /// <param name="timing"></param>
    /// <returns></returns>
    public virtual bool ShouldPlayInScene(CutsceneOld.Timing timing)
    {
        // The base manager never plays anything. Subclasses decide per timing.
        return false;
    }

    /// <summary>
    /// Manual play a cutscene
    /// </summary>

    public static void Play()
    {
        Instance.ActiveCutscene.Play();
    }

    public static bool IsInProgress { get { return Instance.ActiveCutscene != null; } }

    public static GameObject DialogueCanvas
    {
        get
        {
            // Uses the first Canvas found on this object or its children.
            return Instance.transform.GetComponentInChildren<Canvas>().gameObject;
        }
    }
}
