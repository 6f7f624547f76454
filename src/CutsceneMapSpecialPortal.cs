/*
 * Plays one-time portal cutscenes for seasonal map areas. Each is chosen by level and timing and
 * skipped once its ID is recorded as played. Play and Stop switch the map UI animator's cutscene
 * flag on and off around the base class. On Stop, an entering ID opens the level details for the
 * entry's level, and an exit ID reloads the Map scene.
 */
using System.Linq;
using UnityEngine;

public class CutsceneMapSpecialPortal : StoredCutscene, DialogueScenario.IOwner
{
    #region Global Variables
    [Header("Global Scenario Properties")]
    public GameObject playerPortal;

    #endregion

    #region Local Variables

    public enum ID
    {
        None = -1,

        HalloweenEnter = 0,
        HalloweenExit = 1,

        ChristmasEnter = 2,
        ChristmasExit = 3
    }

    [System.Serializable]
    public class Settings : BaseSettings
    {
        [Header("ID")]
        public ID id;

        [Header("Hotspots")]
        public Transform from;
        public Transform to;

        [Header("Dialogue")]
        public DialogueScenario dialogue;
    }

    public Settings[] settings;

    private Settings _active;
    #endregion

    #region Public Methods

    public ScenarioOld Type { get { return ScenarioOld.SpecialMapPortal; } }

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

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, true);

        Setup();
        base.Play();
    }

    public override void Stop()
    {
        SetPlayed(Type, (int)_active.id);
        base.Stop();

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, false);

        // Checked before _active is cleared, since both IsThe properties read _active.id; Active
        // is likewise read before it is set to null.
        if (IsTheEnteringCutscene)
        {
            ApplicationManager.Instance.ShowLevelDetailsInMap(Active.level);

            MapAnimator.SetLevelDetails();
            MapAnimator.instance.OpenLevelDetails();
        }

        Active = null;

        if (IsTheExitCutscene)
        {
            SceneLoader.Load("Map", true);
        }

        _active = null;
    }

    #endregion

    #region Cutscene Specific Methods

    /// <summary>
    /// Halloween and Christmas enter and exit IDs are paired here; an ID listed in neither property
    /// triggers no follow-up in Stop.
    /// </summary>
    internal bool IsTheEnteringCutscene => _active.id == ID.HalloweenEnter || _active.id == ID.ChristmasEnter;

    internal bool IsTheExitCutscene => _active.id == ID.HalloweenExit || _active.id == ID.ChristmasExit;

    public DialogueScenario DialogueSettings { get { return _active.dialogue; } }

    #endregion
}
