/*
 * Plays the special-zone entry cutscene. ShouldPlay picks a settings entry, and Play caches it as
 * the typed entry before running the shared actor setup and the base playback. Stop clears both
 * active references and the UI blocker. DialogueSettings is only valid between Play and Stop.
 */
using System;
using UnityEngine;
using System.Linq;

public class CutsceneSpecialZoneEnter : CutsceneOld, DialogueScenario.IOwner
{
    public enum ID
    {
        None = -1,
        HalloweenEnter
    }

    [Serializable]
    public class Settings : BaseSettings
    {
        public ID id;
        public DialogueScenario dialogue;
    }

    [Space(10)]
    public GameObject uiBlocker;

    public Settings[] settings;

    public ScenarioOld Type { get { return ScenarioOld.SpecialZoneEnter; } }

    Settings _active;

    public override bool ShouldPlay(Timing timing, int level)
    {
        // Matches on Zone.Active.SelectedLevel, not on the level argument; the base check then
        // also requires the entry's scene to be the active scene.
        Active = settings.FirstOrDefault(cs => cs.timing == timing && cs.level == Zone.Active.SelectedLevel);

        return base.ShouldPlay(timing, level);
    }

    public override void Play()
    {
        // Must come before Setup, because the dialogue setup reads DialogueSettings, which
        // dereferences _active.
        _active = Active as Settings;

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, true);
        MapReferences.Instance.eventSystem.SetActive(true);

        Setup();
        
        base.Play();
    }

    public override void Setup()
    {
        base.Setup();

        uiBlocker.SetActive(true);
    }

    public override void Stop()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, false);

        Active = null;

        _active = null;
        uiBlocker.SetActive(false);

        base.Stop();
    }

    public DialogueScenario DialogueSettings
    {
        get { return _active.dialogue; }
    }
}
