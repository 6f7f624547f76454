/*
 * Shows the one-time no-more-levels message when the map has reached the edge of the world and the
 * active area was passed. Stop records the ID, clears the cutscene flag on the map UI animator,
 * then calls CutsceneManagerMap.WorldEndShowNoMoreLevelsDialogueCutscene. The dialogue cutscene's
 * ShouldPlay requires this message's ID to be recorded, which SetPlayed has just done.
 */
using System.Linq;
using UnityEngine;

public class CutsceneMapWorldEndNoMoreLevelsMessage : StoredCutscene
{
    #region Global Variables

    [Header("Global Scenario Properties")]
    public UnityEngine.UI.Button congratulations;
    public UnityEngine.UI.Button reachedAllLevelsClose;

    #endregion

    #region Local Variables

    public enum ID
    {
        None = -1,

        WorldEnd = 0
    }

    [System.Serializable]
    public class Settings : BaseSettings
    {
        [Header("ID")]
        public ID id;
    }

    public Settings[] settings;

    private Settings _active;
    #endregion

    #region Public Methods

    public ScenarioOld Type { get { return ScenarioOld.WorldEndNoMoreLevelsMessage; } }

    public override bool ShouldPlay(Timing timing, int level)
    {
        // When any part of this check fails, Active is left as it was before base.ShouldPlay.
        if (Map.ReachedEdgeOfTheWorld && MapArea.Active != null && Area.WasSuccessfullyPassed(MapArea.Active.area))
        {
            Active = settings.FirstOrDefault(cs => cs.timing == timing && !WasPlayed(Type, (int)cs.id));
        }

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

        // Reset
        Active = null;
        _active = null;

        CutsceneManagerMap.WorldEndShowNoMoreLevelsDialogueCutscene();
    }

    #endregion
}
