/*
 * Plays the trophy room intro once per stored id. ShouldPlay picks an entry for the given level
 * and timing that WasPlayed has not recorded. Play caches it as the typed entry before Setup so
 * the dialogue can be read from it. Stop records it as played before clearing it.
 */
using System;
using UnityEngine;
using System.Linq;

public class CutsceneTrophyRoomIntroMain : StoredCutscene, DialogueScenario.IOwner
{
    public enum ID
    {
        None = -1,
        TrophyRoomIntroMain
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

    [Space(10)]
    public GameObject trophyRoomExitButton;

    public Settings[] settings;

    public ScenarioOld Type { get { return ScenarioOld.TrophyRoomIntroMain; } }

    Settings _active;

    public override bool ShouldPlay(Timing timing, int level)
    {
        // No scene test is made here, unlike the base check; only the played state filters
        // entries.
        Active = settings.FirstOrDefault(cs => cs.level == level && cs.timing == timing && !WasPlayed(Type, (int)cs.id));

        return Active != null;
    }

    public override void Play()
    {
        _active = Active as Settings;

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
        // Needs _active, so it runs before _active is cleared.
        SetPlayed(Type, (int)_active.id);

        Active = null;

        _active = null;
        uiBlocker.SetActive(false);

        base.Stop();
    }

    public DialogueScenario DialogueSettings
    {
        get { return _active.dialogue; }
    }

    public static bool IsStored()
    {
        // Also true once the mansion intro is stored.
        return WasPlayed(ScenarioOld.TrophyRoomIntroMain, (int)ID.TrophyRoomIntroMain) || CutsceneMansionIntroMain.IsStored();
    }
}
