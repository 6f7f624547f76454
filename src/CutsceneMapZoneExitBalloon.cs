/*
 * Plays the balloon cutscene at a zone exit and, once it ends, travels to the zone that the active
 * area's exit leads to. ShouldPlay refuses when the active gate is a true zone-exit portal and
 * otherwise takes the first Settings entry for the timing. Play and Stop toggle the map UI
 * animator's cutscene flag, and Stop records the entry's ID.
 */
using System.Linq;
using UnityEngine;

public class CutsceneMapZoneExitBalloon : StoredCutscene, DialogueScenario.IOwner
{
    #region Global Variables

    [Header("Global Scenario Properties")]
    public GameObject matchWidthCanvas;

    #endregion

    #region Local Variables

    public enum ID
    {
        None = -1,

        Zone1Exit = 0
    }

    [System.Serializable]
    public class Settings : BaseSettings
    {
        [Header("ID")]
        public ID id;

        [Header("Dialogue")]
        public DialogueScenario dialogue;
    }

    public Settings[] settings;

    private Settings _active;
    #endregion

    #region Public Methods

    public ScenarioOld Type { get { return ScenarioOld.MapZoneExitBalloon; } }

    public override bool ShouldPlay(Timing timing, int level)
    {
        if (Gate.Active != null)
        {
            ZoneGate zone = Gate.Active as ZoneGate;

            // Checked before Active is assigned, so this early return leaves Active unchanged.
            if (zone != null && zone.Type == PortalGate.Types.ZoneExit && zone.isTruePortal) return false;
        }

        Active = settings.FirstOrDefault(cs => cs.timing == timing);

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

        Active = null;
        _active = null;

        // Zone Exit
        Map.TravelTo(MapArea.Active.zoneExit.OutTo);
    }
    #endregion

    #region Cutscene Specific Methods

    public DialogueScenario DialogueSettings { get { return _active.dialogue; } }

    #endregion
}
