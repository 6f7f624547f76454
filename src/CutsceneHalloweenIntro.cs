/*
 * Plays a stored map cutscene with a dialogue, only in the Halloween edition and once per id.
 * ShouldPlay picks the settings entry, then Play, Setup and Stop run it. Play turns on the map
 * UI's cutscene state and the input blocker. Stop records the id as played and turns both off
 * again. So Play must follow a ShouldPlay that found an entry.
 */
using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// Introduces the Halloween portal on the regular map; each id plays once.
/// </summary>
public class CutsceneHalloweenIntro : StoredCutscene, DialogueScenario.IOwner
{
    public enum ID
    {
        None = -1,
        HalloweenIntro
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
    public GameObject portal;

    public Settings[] settings;

    public ScenarioOld Type { get { return ScenarioOld.HalloweenIntro; } }

    Settings _active;

    /// <summary>
    /// The Halloween portal is on the map only in the Halloween edition.
    /// </summary>
    public static bool RequirementMet
    {
        get { return ApplicationManager.Edition == BuildEdition.Halloween; }
    }

    public override bool ShouldPlay(Timing timing, int level)
    {
        // Takes the first entry for this level and timing whose id has not played yet. It is null
        // outside the Halloween edition, or when every match has already played.
        Active = RequirementMet ? settings.FirstOrDefault(
            cs => cs.level == level
            && cs.timing == timing
            && !WasPlayed(Type, (int)cs.id)) : null;

        return base.ShouldPlay(timing, level);
    }

    public override void Play()
    {
        // _active is cached before Setup because SetupDialogue reads DialogueSettings.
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
        SetPlayed(Type, (int)_active.id);

        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, false);

        Active = null;
        _active = null;
        uiBlocker.SetActive(false);

        base.Stop();
    }

    /// <summary>
    /// Readable only between Play and Stop, because _active is null at any other time.
    /// </summary>
    public DialogueScenario DialogueSettings
    {
        get { return _active.dialogue; }
    }
}
