/*
 * Runs the mansion intro shown on the map. ShouldPlay returns false, so the timing check never
 * selects it, and Play reads Active without choosing an entry itself. Stop records the ID as
 * played, turns off uiBlocker and hides sceneUi. SkipIntro marks both this intro and the main
 * mansion intro as played, restores sceneUi and lets the manager start any OnLevelPassed cutscene.
 */
using UnityEngine;

public class CutsceneMansionIntroMap : StoredCutscene, DialogueScenario.IOwner
{
    #region Variables

    [Space(10)]
    public GameObject uiBlocker;
    public GameObject bgDarken;
    public GameObject mansionButton;
    public UnityEngine.UI.Button skipIntro;

    public enum ID
    {
        None = -1,

        MansionIntroMap = 0
    }

    [System.Serializable]
    public class Settings : BaseSettings
    {
        public ID id;

        public DialogueScenario dialogue;
    }

    public Settings[] settings;

    private Settings _active;

    #endregion

    #region Public Methods

    public ScenarioOld Type { get { return ScenarioOld.MansionIntroOnMap; } }

    public override bool ShouldPlay(Timing timing, int level)
    {
        return false;
    }

    public override void Play()
    {
        MapReferences.Instance.eventSystem.SetActive(true);
        _active = Active as Settings;

        Setup();
        base.Play();
    }

    public override void Setup()
    {
        base.Setup();

        uiBlocker.SetActive(true);
        skipIntro.gameObject.SetActive(true);
    }

    public override void Stop()
    {
        SetPlayed(Type, (int)_active.id);
        Active = null;
        _active = null;

        uiBlocker.SetActive(false);

        base.Stop();

        sceneUi.SetActive(false);
    }

    #endregion

    #region Cutscene Specific Methods

    public DialogueScenario DialogueSettings { get { return _active.dialogue; } }

    public void SkipIntro()
    {
        // Stops running coroutines first so the scripted sequence cannot continue after the skip.
        StopAllCoroutines();

        if (Active != null) Stop();

        // Both intros are stored with ID 0, matching MansionIntroMap and MansionIntroMain, so both
        // IsStored checks now report them as played.
        SetPlayed(ScenarioOld.MansionIntroOnMap, 0);
        SetPlayed(ScenarioOld.MansionIntroMain, 0);

        uiBlocker.transform.parent.gameObject.SetActive(false);
        sceneUi.SetActive(true);

        CutsceneManager.DialogueCanvas.SetActive(false);

        if (CutsceneManager.ShouldPlay(Timing.OnLevelPassed))
            CutsceneManager.Play();
    }

    public static bool IsStored()
    {
        return WasPlayed(ScenarioOld.MansionIntroOnMap, (int)ID.MansionIntroMap);
    }

    #endregion
}
