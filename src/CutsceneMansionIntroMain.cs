/*
 * Plays the mansion intro once. ShouldPlay picks the first Settings entry for the level and timing
 * whose ID has not been recorded as played, and Stop records it with SetPlayed so later calls skip
 * it. While it runs, Play caches the entry in _active, Setup turns on uiBlocker, and Stop turns it
 * off again. IsStored reports whether the intro has been recorded as played.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CutsceneMansionIntroMain : StoredCutscene, DialogueScenario.IOwner, ICutsceneInputEvents
{
    #region Variables

    [Space(10)]
    public GameObject uiBlocker;
    public GameObject bgDarken;

    [Space(10)]
    public GameObject trophyRoomButton;
    public GameObject trophyRoomExitButton;
    public GameObject exitMansionButton;

    [Space(10)]
    public InputEventHolderItem[] inputEventHolders;
    internal List<CutsceneInputEventHolder> inputHolders = new List<CutsceneInputEventHolder>();

    public enum ID
    {
        None = -1,

        MansionIntroMain = 0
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

    public IEnumerable<CutsceneInputEventHolder> InputEventHolders { get { return inputHolders; } }

    public ScenarioOld Type { get { return ScenarioOld.MansionIntroMain; } }

    public override bool ShouldPlay(Timing timing, int level)
    {
        // Played entries are filtered out here, so once Stop has stored the ID, Active becomes
        // null for that level and timing.
        Active = settings.FirstOrDefault(cs => cs.level == level && cs.timing == timing && !WasPlayed(Type, (int)cs.id));

        if (base.ShouldPlay(timing, level))
        {
            SetupInputEventHolders();
        }

        // The result reflects only whether an unplayed entry was found; base.ShouldPlay only
        // decides whether input holders are set up.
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
        // Recorded before Active and _active are cleared, because _active.id is needed here.
        SetPlayed(Type, (int)_active.id);
        Active = null;
        _active = null;

        uiBlocker.SetActive(false);


        base.Stop();
    }

    public void SetupInputEventHolders()
    {
        for (int i = 0; i < inputEventHolders.Length; i++)
        {
            var holder = inputEventHolders[i];
            bool wasHidden = false;

            // An inactive holder is activated so the added component initializes, then restored
            // through wasHidden at the end of the loop.
            if (!holder.holder.activeSelf)
            {
                holder.holder.SetActive(true);
                wasHidden = true;
            }

            var component = holder.holder.AddComponent<CutsceneInputEventHolder>();
            component.wasHidden = wasHidden;
            component.Type = holder.type;

            inputHolders.Add(component);

            inputHolders[i].gameObject.SetActive(!inputHolders[i].wasHidden);
        }
    }

    #endregion

    #region Cutscene Specific Methods

    public DialogueScenario DialogueSettings { get { return _active.dialogue; } }

    public static bool IsStored()
    {
        return WasPlayed(ScenarioOld.MansionIntroMain, (int)ID.MansionIntroMain);
    }

    #endregion
}
