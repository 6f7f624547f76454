/*
 * Plays a one-time dialogue cutscene the first time the travel log's active card lies in Zone2,
 * blocking UI input while it runs. ShouldPlay picks the settings entry, Play copies it into
 * _active before setup so DialogueSettings can read it, and Stop records it as played and hands
 * control back to the travel log.
 */
using System;
using System.Linq;
using Gamelogic.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;

public class CutsceneTravelLogIntroMain : StoredCutscene, DialogueScenario.IOwner
{
    public enum ID
    {
        None = -1,
        TravelLogIntroMain = 0
    }

    [Serializable]
    public class Settings : BaseSettings
    {
        public ID id;
        public DialogueScenario dialogue;
    }

    [Space(10)] public GameObject uiBlocker;
    public GameObject bgDarken;

    public Settings[] settings;
    private Settings _active;

    public ScenarioOld Type
    {
        get { return ScenarioOld.TravelLogIntroMain; }
    }

    public override bool ShouldPlay(Timing timing, int level)
    {
        if (TravelLog.Instance.ActiveCard.mapZone.type == Zone.Type.Zone2 &&
            !WasPlayed(Type, (int) ID.TravelLogIntroMain))
        {
            // With an empty settings array FirstOrDefault gives null, so ShouldPlay returns false.
            Active = settings.FirstOrDefault();
        }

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
        // Stop must follow Play because _active is read here. The flag is stored under the entry's
        // id, which matches the ShouldPlay check only when that id is TravelLogIntroMain.
        SetPlayed(Type, (int) _active.id);

        Active = null;
        _active = null;
        uiBlocker.SetActive(false);
        TravelLog.Instance.eventSystem.SetActive(true);
        TravelLog.Instance.IsRunning = true;

        base.Stop();
    }

    #region Dialogue

    public DialogueScenario DialogueSettings
    {
        get { return _active.dialogue; }
    }

    #endregion
}
