/*
 * Moves the player along the active map area's route as a cutscene. ShouldPlay takes the first
 * Settings entry for the timing, whatever the level, and plays only when the route says the player
 * should move. At a zone exit, Stop either hands over to an OnZoneExitReached cutscene or travels
 * to the next zone. Elsewhere it selects the level at the route's current button and either stores
 * zone info for the first level or opens level details. GetGatePassDelay supplies a per-area delay
 * with a shared default.
 */
using System.Linq;
using UnityEngine;

public class CutsceneMapWalkPlayer : CutsceneOld, DialogueScenario.IOwner
{
    #region Global Variables

    [Header("Global Scenario Properties")]
    public GameObject playerPortal;
    public GatePassDelay[] gatePassDelays;
    #endregion

    #region Local Variables

    [System.Serializable]
    public class Settings : BaseSettings
    {
        [Header("Dialogue")]
        public DialogueScenario dialogue;
    }

    [System.Serializable]
    public class GatePassDelay
    {
        public Area.Type area;
        public float delay = 2f;
        public static float defaultDelay = 2f;
    }

    public Settings[] settings;

    private Settings _active;

    #endregion

    public float speed = 2.5f;

    #region Public Methods

    public ScenarioOld Type { get { return ScenarioOld.MapWalk; } }

    public override bool ShouldPlay(Timing timing, int level)
    {
        Active = settings.FirstOrDefault(cs => cs.timing == timing);

        return base.ShouldPlay(timing, level) && MapArea.Active.Route.ShouldMove;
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
        base.Stop();

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, false);

        if (MapArea.Active.Route.IsOnZoneExit)
        {
            if (CutsceneManager.ShouldPlay(CutsceneOld.Timing.OnZoneExitReached))
            {
                CutsceneManager.Play();
                // Returns without clearing Active and _active, unlike the non-exit branch.
                return;
            }
            else
            {
                Map.TravelTo(MapArea.Active.zoneExit.OutTo);
            }
        }
        else
        {
            Zone.Active.SelectedLevel = MapArea.Active.Route.CurrentButton.level;

            if (Zone.Active.SelectedLevel == Zone.Active.FirstLevel) Zone.SetStoredInfo(Zone.Active.type, Zone.Active.FirstLevel);
            else
            {
                ApplicationManager.Instance.ShowLevelDetailsInMap(Zone.Active.SelectedLevel);

                MapAnimator.SetLevelDetails();
            }

            Active = null;
            _active = null;

            MapAnimator.instance.CharacterMoveEnded();
        }
    }

    #endregion

    #region Cutscene Specific Methods

    public DialogueScenario DialogueSettings { get { return _active.dialogue; } }

    public float GetGatePassDelay(Area.Type area)
    {
        GatePassDelay gpd = gatePassDelays.FirstOrDefault(gd => gd.area == area);

        // An area with no entry in gatePassDelays gets defaultDelay, which starts at 2; it is
        // static, so changing it affects every such lookup.
        return gpd != null ? gpd.delay : GatePassDelay.defaultDelay;
    }

    #endregion
}
