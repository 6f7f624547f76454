/*
 * Drives an in-game tutorial cutscene. ShouldPlay picks the Settings entry for the current level
 * and timing. When the base check passes, it attaches CutsceneInputEventHolder components to the
 * configured objects and, on selected level index 1, constrains the first Enemy's movement. Play
 * caches the chosen entry in _active, runs Setup to spawn that level's actor role, then hands over
 * to the base class; Stop clears both Active and _active. CanDig lets ground code ask the running
 * tutorial's actor whether a dig is allowed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CutsceneGameTutorial : CutsceneOld, DialogueScenario.IOwner, ICutsceneInputEvents
{
    #region Variables

    [Space(10)]
    public GameObject hand;

    [Header("Canvas Elements")]
    public CanvasElements canvasElements;

    public UnityEngine.UI.Button regularQuestLog;
    public UnityEngine.UI.Button regularQuestLogClose;

    [Space(10)]
    public InputEventHolderItem[] inputEventHolders;
    /// <summary>
    /// Filled by SetupInputEventHolders and exposed through InputEventHolders.
    /// </summary>
    internal List<CutsceneInputEventHolder> inputHolders = new List<CutsceneInputEventHolder>();

    public enum ID
    {
        None = -1,

        Level1 = 0,
        Level2 = 1,
        Level3 = 2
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

    #region Properties

    public ScenarioOld Type { get { return ScenarioOld.GameTutorialLevel1; } }

    public IEnumerable<CutsceneInputEventHolder> InputEventHolders { get { return inputHolders; } }

    #endregion

    #region Public Methods

    public override bool ShouldPlay(Timing timing, int level)
    {
        // Null when no entry matches both this level and this timing.
        Active = settings.FirstOrDefault(cs => cs.level == level && cs.timing == timing);

        bool shouldPlay = base.ShouldPlay(timing, level);
        if (shouldPlay)
        {
            SetupInputEventHolders();

            // Pairs with Setup, which creates an actor only for the same level index.
            if (ApplicationManager.Instance.selectedLevelIndex == 1)
                GameObject.FindObjectOfType<Enemy>().externalMoveControllerConstraint = true;
        }

        return shouldPlay;
    }

    public override void Setup()
    {
        SetupDialogue();

        #region  Setup Actors
        ActorOld actor = null;
        switch (ApplicationManager.Instance.selectedLevelIndex)
        {
            // Level index 1 uses the first entry of cutsceneActors; any other index leaves actor
            // null, so no role is added.
            case 1:
                actor = CreateActorRoleType(cutsceneActors[0]);
                break;
        }

        if (actor != null)
        {
            actor.Setup(this);
            // CanDig later searches actorRoles, so this is where the role becomes visible to it.
            actorRoles.Add(actor);
            actor.Go();
        }
        #endregion
    }

    public override void Play()
    {
        // Cached before Setup and base.Play so that DialogueSettings has an entry to read.
        _active = Active as Settings;

        Setup();

        base.Play();
    }

    public override void Stop()
    {
        Active = null;
        _active = null;

        base.Stop();
    }

    public void SetupInputEventHolders()
    {
        for (int i = 0; i < inputEventHolders.Length; i++)
        {
            var holder = inputEventHolders[i];
            bool wasHidden = false;

            // An inactive holder is switched on before AddComponent, since Unity runs Awake on a
            // new component only when its object is active; wasHidden records this so the original
            // state can be put back.
            if (!holder.holder.activeSelf)
            {
                holder.holder.SetActive(true);
                wasHidden = true;
            }

            var component = holder.holder.AddComponent<CutsceneInputEventHolder>();
            component.wasHidden = wasHidden;
            component.Type = holder.type;

            inputHolders.Add(component);

            // Re-hides the holder if it had been inactive, leaving it as it was found.
            inputHolders[i].gameObject.SetActive(!inputHolders[i].wasHidden);
        }
    }

    #endregion

    #region Cutscene Specific Methods

    /// <summary>
    /// _active is set only in Play and reset to null in Stop, so this is meant to be read while the
    /// cutscene runs.
    /// </summary>
    public DialogueScenario DialogueSettings { get { return _active.dialogue; } }

    /// <summary>
    /// Returns true when no cutscene, or a cutscene of another type, is active. Otherwise the first
    /// actor role implementing ActorOld.IGroundDig decides, or true when there is no such role.
    /// </summary>
    public static bool CanDig(Ground g)
    {
        if (CutsceneManager.Instance.ActiveCutscene == null)
            return true;

        if (!(CutsceneManager.Instance.ActiveCutscene is CutsceneGameTutorial))
            return true;

        // Only the first role implementing IGroundDig is consulted; the roles are the ones Setup
        // added.
        var role = CutsceneManager.Instance.ActiveCutscene.actorRoles.FirstOrDefault(a => a is ActorOld.IGroundDig);

        return role == null || (role as ActorOld.IGroundDig).CanDig(g);
    }

    #endregion
}
