/*
 * Plays the trophy room intro on the map and offers a skip button. ShouldPlay selects an entry
 * only while the main trophy room intro is not stored and the scene matches. Play caches the typed
 * entry before Setup, which shows the blocker and skip button, and Stop records this intro as
 * played. SkipIntro ends playback early, marks both the map and main intros as played, and hands
 * off to any cutscene due on level passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CutsceneTrophyRoomIntroMap : StoredCutscene, DialogueScenario.IOwner
{
    public enum ID
    {
        None = -1,
        TrophyRoomIntroMap,
    }

    [Serializable]
    public class Settings : BaseSettings
    {
        public ID id;
        public DialogueScenario dialogue;
    }

    [Space(10)]
    public GameObject uiBlocker;
    public GameObject bgDarken;

    public GameObject mansionButton;

    public Button skipIntro;

    public Settings[] settings;

    public ScenarioOld Type { get { return ScenarioOld.TrophyRoomIntroOnMap; } }

    Settings _active;

    public override bool ShouldPlay(Timing timing, int level)
    {
        // The IsStored test does not depend on the entry, so once the main or mansion intro is
        // stored, no entry matches.
        Active = settings.FirstOrDefault(cs => cs.level == level && cs.timing == timing && !CutsceneTrophyRoomIntroMain.IsStored());

        //Skip playing if already watched
        return base.ShouldPlay(timing, level);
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
        // base.Stop re-enables sceneUi when turnOffUi is set, so it is hidden again afterwards.
        sceneUi.SetActive(false);
    }

    public DialogueScenario DialogueSettings
    {
        get { return _active.dialogue; }
    }

    public void SkipIntro()
    {
        // Halts the base playback coroutine so it cannot call Stop a second time.
        StopAllCoroutines();

        // Stop dereferences _active, so it is skipped when nothing is active.
        if (Active != null)
            Stop();

        // Marking both ids keeps either intro from being chosen again.
        SetPlayed(ScenarioOld.TrophyRoomIntroOnMap, (int)ID.TrophyRoomIntroMap);
        SetPlayed(ScenarioOld.TrophyRoomIntroMain, (int)CutsceneTrophyRoomIntroMain.ID.TrophyRoomIntroMain);

        uiBlocker.transform.parent.gameObject.SetActive(false);
        sceneUi.SetActive(true);

        CutsceneManager.DialogueCanvas.SetActive(false);

        if (CutsceneManager.ShouldPlay(Timing.OnLevelPassed))
            CutsceneManager.Play();
    }

    /// <summary>
    /// Checks the TrophyRoomIntroOnMap scenario key with this class's id.
    /// </summary>
    public static bool IsStored()
    {
        return WasPlayed(ScenarioOld.TrophyRoomIntroOnMap, (int)ID.TrophyRoomIntroMap);
    }
}
