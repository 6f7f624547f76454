/*
 * Shows a one-time dialogue after the world-end message cutscene. ShouldPlay selects the first
 * Settings entry only when the message has been recorded as played and this dialogue has not. Play
 * turns the map's event system off and the UI animator's cutscene flag on; Stop records the ID and
 * reverses both.
 */
using System.Linq;
using UnityEngine;

public class CutsceneMapWorldEndNoMoreLevelsDialogue : StoredCutscene, DialogueScenario.IOwner
{
    #region Global Variables

    [Header("Global Scenario Properties")]
    public GameObject matchWidthCanvas;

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

        [Header("Dialogue")]
        public DialogueScenario dialogue;
    }

    public Settings[] settings;

    private Settings _active;
    #endregion

    #region Public Methods

    public ScenarioOld Type { get { return ScenarioOld.WorldEndNoMoreLevelsDialogue; } }

    public override bool ShouldPlay(Timing timing, int level)
    {
        CutsceneMapWorldEndNoMoreLevelsMessage.ID msgId = CutsceneMapWorldEndNoMoreLevelsMessage.ID.WorldEnd;

        if (WasPlayed(ScenarioOld.WorldEndNoMoreLevelsMessage, (int)msgId) && !WasPlayed(Type, (int)ID.WorldEnd))
        {
            // Timing and level are not checked here; when the condition fails, Active keeps
            // whatever value it already had before base.ShouldPlay runs.
            Active = settings.FirstOrDefault();
        }

        return base.ShouldPlay(timing, level);
    }

    public override void Play()
    {
        MapReferences.Instance.eventSystem.SetActive(false);

        _active = Active as Settings;

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, true);

        Setup();
        base.Play();
    }

    public override void Stop()
    {
        // _active.id is read before _active is cleared below.
        SetPlayed(Type, (int)_active.id);
        base.Stop();

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, false);

        Active = null;
        _active = null;

        MapReferences.Instance.eventSystem.SetActive(true);
    }

    #endregion

    #region Cutscene Specific Methods

    public DialogueScenario DialogueSettings { get { return _active.dialogue; } }

    #endregion
}
