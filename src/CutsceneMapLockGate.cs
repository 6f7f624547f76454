/*
 * Plays a once-per-gate cutscene on the map. ShouldPlay picks the first Settings entry for the
 * level and timing whose ID is not yet recorded as played. Play disables the next area's gate,
 * switches the map UI animator into cutscene mode and runs Setup. Stop records the ID, leaves
 * cutscene mode, opens the level details after a real-time delay, and re-enables the gate. Each
 * entry reads its camera target, villain position and effect position from the children of the
 * active area's lock-gate hotspots.
 */
using System.Linq;
using System.Collections;
using UnityEngine;

public class CutsceneMapLockGate : StoredCutscene, DialogueScenario.IOwner
{
    #region Global Variables

    [Header("Global Scenario Properties")]
    public float cameraScrollSpeed;
    public GameObject lockGateEffectPrefab;
    public GameObject villainPortal;
    public GameObject levelDetailsCloseButton;

    #endregion

    #region Local Variables

    public enum ID
    {
        None = -1,

        TemplarsGateLock = 0,
        ChinaGateLock = 1,
        AztecGateLock = 2,
        PompeiiGateLock = 3,
        ChampaGateLock = 4,
        GoldmineGateLock = 5,
        VikingsGateLock = 6,
        VikingsEnd = 7,
        IceAgeGateLock = 8,
        AtlantisGateLock = 9,
        TortugaGateLock = 10,
        AfricaGateLock = 11,
        BabylonGateLock = 12,
        CelticGateLock = 13,
        RapaNuiGateLock = 14
    }

    [System.Serializable]
    public class Settings : BaseSettings
    {
        [Header("Lock Gate Cutscene Poperties")]
        public ID id;

        [Header("Dialogue")]
        public DialogueScenario dialogue;

        public float effectSize = 1f;

        /// <summary>
        /// Child order fixes the meaning: index 0 gives the camera's target height, 1 the villain
        /// position and 2 the effect position.
        /// </summary>
        private Vector3 GetHotspotPostition(int index) { return MapArea.Active.hotspots.lockGateHotspots.GetChild(index).position; }

        internal float CameraTargetY { get { return GetHotspotPostition(0).y; } }

        internal Vector3 VillainPosition { get { return GetHotspotPostition(1); } }

        internal Vector3 EffectPosition { get { return GetHotspotPostition(2); } }
    }

    public Settings[] settings;

    private Settings _active;
    #endregion

    #region Public Methods

    public ScenarioOld Type { get { return ScenarioOld.LockGate; } }

    public override bool ShouldPlay(Timing timing, int level)
    {
        Active = settings.FirstOrDefault(
            cs => cs.level == level 
            && cs.timing == timing
            && !WasPlayed(Type, (int)cs.id));

        return base.ShouldPlay(timing, level);
    }

    public override void Play()
    {
        _active = Active as Settings;

        ToggleNextGate(false);

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, true);

        Setup();
        base.Play();
    }

    public override void Stop()
    {
        SetPlayed(Type, (int)_active.id);

        base.Stop();

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, false);

        // Active is still read here and in the else branch, so it is cleared only after this step.
        if(Active.level == 1)
        {
            // Level 1 opens after 0.1 seconds with the close button hidden; other levels use a
            // zero delay and keep the button.
            StartCoroutine(OpenLevelDetails(1, 0.1f));
            levelDetailsCloseButton.SetActive(false);
        }
        else StartCoroutine(OpenLevelDetails(Active.level, 0));

        Active = null;

        ToggleNextGate(true);
        _active = null;
    }

    #endregion

    #region Cutscene Specific Methods

    /// <summary>
    /// Null when there is no next area in the scene, and ToggleNextGate then does nothing.
    /// </summary>
    public AreaGate NextGate { get { return MapArea.NextInScene != null ? MapArea.NextInScene.areaGate : null; } }

    public void ToggleNextGate(bool enable)
    {
        if (NextGate != null)
            MapArea.NextInScene.areaGate.Toggle(enable);
    }

    IEnumerator OpenLevelDetails(int level, float delay)
    {
        // Real-time wait, so it is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(delay);

        ApplicationManager.Instance.ShowLevelDetailsInMap(level);

        MapAnimator.SetLevelDetails();
        MapAnimator.instance.OpenLevelDetails();
    }

    public DialogueScenario DialogueSettings { get { return _active.dialogue; } }

    #endregion
}
