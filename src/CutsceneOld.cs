using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

#region Script Docs

/// <summary>
/// DEFINITIONS
/// - "Actor" is a gameobject and people.
/// HOW TO CREATE
/// Create a new Gameobject
/// Create an empty Gameobject for the base of cutscene
/// Attach Cutscene script to base gameobject
/// Attach and configure a dialogue settings to Cutscene if there are any dialogues to show
/// Add Names for multiple cutscene actors in a level (e.g. Map Camera, Villain) else leave it empty
/// At least one cutscene actor must be flagged as the Initiator
/// Create a Gameobject under the base gameobject for every role in the cutscene (eg. Map)
/// Create an empty Gameobject within it and attach the script of the actor role
/// NOTE
/// - All gameobject must be active for cutscene to investigate for them
/// - To add new role, create a script extending Actor and create a case in {@link #static CreateActorRoleType(CutsceneOld.CutsceneActor cutsceneActor)}
/// </summary>
#endregion
public class CutsceneOld : MonoBehaviour
{
    /// <summary>
    /// Each value is fixed explicitly, so the order of entries does not change their numbers. A new
    /// entry needs an unused number; the next free one is 17.
    /// </summary>
    public enum ScenarioOld
    {
        None = 0,
        LockGate = 1,
        SpecialMapPortal = 2,
        MapZoneExitBalloon = 9,
        MansionIntroOnMap = 3,
        MansionIntroMain = 4,
        GameTutorialLevel1 = 5,
        GameTutorialLevel2 = 6,
        GameTutorialLevel3 = 7,
        MapWalk = 8,
        TravelLogIntroMain = 10,
        WorldEndNoMoreLevelsMessage = 11,
        WorldEndNoMoreLevelsDialogue = 12,
        TrophyRoomIntroOnMap = 13,
        TrophyRoomIntroMain = 14,
        HalloweenIntro = 15,
        SpecialZoneEnter = 16
    }

    /// <summary>
    /// Used only when a CutsceneActor has no gameObject assigned. None, or any unmatched value,
    /// makes a new empty child of the cutscene.
    /// </summary>
    public enum ActorHook
    {
        None,
        PlayerGame,
        EnemyGame,
        CameraGame,
        ZoneExit
    }

    /// <summary>
    /// Per-role entry set up in the inspector. Setup turns each entry into an ActorOld component
    /// added to its gameObject.
    /// </summary>
    [System.Serializable]
    public class CutsceneActor
    {
        public string name = "None";
        public GameObject gameObject;
        public ActorOld.Role role;
        public ActorHook hookTo;

        /// <summary>
        /// Base in which other cutscene actors can refer to
        /// </summary>
        public bool isInitiator;
    }

    /// <summary>
    /// HasFinished is a property, so Unity does not serialize it. It starts false, and PlayCutscene
    /// waits on it.
    /// </summary>
    [System.Serializable]
    public class BaseSettings
    {
        [Header("General")]
        public string name;
        public SceneName scene;
        public Timing timing;
        public int level;
        public bool HasFinished { get; set; }
    }

    public enum Timing
    {
        OnLevelButtonReached,
        OnSceneLoaded,
        OnLevelPassed,
        OnLevelBegin,
        OnZoneExitReached,
        OnZonePassed
    }

    [Header("Scene UI")]
    public GameObject sceneUi;

    [Header("Cutscene Actors")]
    public CutsceneActor[] cutsceneActors;

    public bool turnOffUi = true;

    public BaseSettings Active { get; set; }

    internal List<ActorOld> actorRoles = new List<ActorOld>();

    #region Public Methods
    /// <summary>
    /// The base check ignores timing and level and only requires chosen settings plus the matching
    /// scene. Subclasses choose Active before calling it.
    /// </summary>
    public virtual bool ShouldPlay(Timing timing, int level)
    {
        return Active != null && IsInRightScene(Active.scene);
    }

    /// <summary>
    /// Compares against exact scene names, so renaming a scene breaks the match. Unlisted enum
    /// values never match.
    /// </summary>
    protected bool IsInRightScene(SceneName scnNameEnum)
    {
        string activeSceneName = SceneManager.GetActiveScene().name;
        switch (scnNameEnum)
        {
            case SceneName.Map: return activeSceneName == "Map";
            case SceneName.Game: return activeSceneName == "Game";
            case SceneName.HalloweenMap: return activeSceneName == "Halloween Map";
            case SceneName.ChristmasMap: return activeSceneName == "Christmas Map";
            case SceneName.Mansion: return activeSceneName == "Mansion";
            case SceneName.TrophyRoom: return activeSceneName == "TrophyRoom";
            default: return false;
        }
    }

    /// <summary>
    /// The UI is hidden before the coroutine starts. If turnOffUi is true, sceneUi must be
    /// assigned.
    /// </summary>
    public virtual void Play()
    {
        if (turnOffUi)
            sceneUi.SetActive(false);

        StartCoroutine(PlayCutscene());
    }

    /// <summary>
    /// Restores the UI, stops every created actor, then clears the manager's active cutscene.
    /// </summary>
    public virtual void Stop()
    {
        if (turnOffUi)
            sceneUi.SetActive(true);

        //Stop all actors
        actorRoles.ForEach((a) => {
            a.Stop();
        });

        CutsceneManager.Instance.ActiveCutscene = null;
    }

    /// <summary>
    /// Static, so it is shared by all cutscenes rather than kept per instance.
    /// </summary>
    public static bool IsPlaying { get; private set; }

    /// <summary>
    /// Polls once per frame until the active settings report finished. Active must stay set until
    /// then, because Stop runs only after the loop ends.
    /// </summary>
    IEnumerator PlayCutscene()
    {
        IsPlaying = true;

        while (!Active.HasFinished)
            yield return new WaitForEndOfFrame();

        Stop();

        IsPlaying = false;
    }

    /// <summary>
    /// Runs only when the subclass implements IOwner and returns non-null settings. Each call adds
    /// another CutsceneDialogues component to the shared canvas.
    /// </summary>
    public void SetupDialogue()
    {
        if (this is DialogueScenario.IOwner)
        {
            DialogueScenario.IOwner owner = this as DialogueScenario.IOwner;

            if (owner.DialogueSettings != null)
            {
                Dialogue = CutsceneManager.DialogueCanvas.AddComponent<CutsceneDialogues>();
                Dialogue.Setup(owner.DialogueSettings);
            }
        }
    }

    public virtual void Setup()
    {
        // Dialogue is created first, so it exists before any actor's Setup runs.
        SetupDialogue();

        ActorOld initiator = null;

        // Actors from an earlier run were stopped already; start this run with a fresh list.
        actorRoles.Clear();

        //Create actors and setup them know about theirself and about other actors (listen for their state of playing)
        for (int i = 0; i < cutsceneActors.Length; i++)
        {
            // Inactive objects are switched on so the added role components can run.
            if (cutsceneActors[i].gameObject != null && !cutsceneActors[i].gameObject.activeInHierarchy)
                cutsceneActors[i].gameObject.SetActive(true);

            ActorOld actorRoleType = CreateActorRoleType(cutsceneActors[i]);
            
            if (actorRoleType != null)
            {
                actorRoleType.Setup(this);
                actorRoles.Add(actorRoleType);
            }

            // If several entries are flagged, the last one wins. An entry with an unknown role
            // sets the initiator to null.
            if (cutsceneActors[i].isInitiator)
                initiator = actorRoleType;
        }

        //Foreach actor: let him to listen for all others
        //So we know exactly when they have done things and can so start another action
        foreach (ActorOld actor in actorRoles)
        {
            foreach (ActorOld otherActor in actorRoles)
            {
                if (otherActor != actor)
                    otherActor.AddStateListener(actor.StateListener);
            }
        }

        //Tell initiator to start
        if(initiator != null)
            initiator.Go();
        else
            Debug.Log("Cutscene doesn't have an initiator actor.");
    }

    /// <summary>
    /// If no object is assigned, one is resolved through the hook and written back into the entry.
    /// That means later calls reuse it.
    /// </summary>
    public ActorOld CreateActorRoleType(CutsceneOld.CutsceneActor cutsceneActor)
    {
        if (cutsceneActor.gameObject == null)
            cutsceneActor.gameObject = HookTo(cutsceneActor.hookTo);

        //look for roletool
        switch (cutsceneActor.role)
        {
            case ActorOld.Role.LockGateMapCamera:
                return cutsceneActor.gameObject.AddComponent<ActorLockMapGateCamera>();
            case ActorOld.Role.LockGateMapVillain:
                return cutsceneActor.gameObject.AddComponent<ActorLockMapGateVillain>();
            case ActorOld.Role.SpecialMapPortalPlayer:
                return cutsceneActor.gameObject.AddComponent<ActorSpecialMapPortalPlayer>();
            case ActorOld.Role.MansionIntro:
                return cutsceneActor.gameObject.AddComponent<ActorMansionIntroMansion>();
            case ActorOld.Role.MansionIntroMap:
                return cutsceneActor.gameObject.AddComponent<ActorMansionIntroMap>();
            case ActorOld.Role.GameTutorialLevel1Controller:
                return cutsceneActor.gameObject.AddComponent<ActorGameTutorialLevel1Controller>();
            case ActorOld.Role.GameTutorialLevel2Controller:
                return cutsceneActor.gameObject.AddComponent<ActorGameTutorialLevel2Controller>();
            case ActorOld.Role.GameTutorialLevel3Controller:
                return cutsceneActor.gameObject.AddComponent<ActorGameTutorialLevel3Controller>();
            case ActorOld.Role.MapWalkerPlayer:
                return cutsceneActor.gameObject.AddComponent<ActorMapWalkPlayer>();
            case ActorOld.Role.MapZoneExitBalloon:
                return cutsceneActor.gameObject.AddComponent<ActorMapZoneExitBalloon>();
            case ActorOld.Role.TravelLogIntroMain:
                return cutsceneActor.gameObject.AddComponent<ActorTravelLogIntroTravelLog>();
            case ActorOld.Role.WorldEndNoMoreLevelsMessage:
                return cutsceneActor.gameObject.AddComponent<ActorMapWorldEndNoMoreLevelsMessage>();
            case ActorOld.Role.WorldEndNoMoreLevelsDialogue:
                return cutsceneActor.gameObject.AddComponent<ActorMapWorldEndNoMoreLevelsDialogue>();
            case ActorOld.Role.TrophyRoomIntro:
                return cutsceneActor.gameObject.AddComponent<ActorTrophyRoomIntroTrophyRoom>();
            case ActorOld.Role.TrophyRoomIntroMap:
                return cutsceneActor.gameObject.AddComponent<ActorTrophyRoomIntroMap>();
            case ActorOld.Role.HalloweenIntro:
                return cutsceneActor.gameObject.AddComponent<ActorHalloweenIntro>();
            case ActorOld.Role.SpecialZoneEnter:
                return cutsceneActor.gameObject.AddComponent<ActorSpecialZoneEnter>();            
        }

        // For an unhandled role, Setup skips the entry.
        return null;
    }

    /// <summary>
    /// The scene lookups assume that a GameCamera, an Enemy, a ZoneExit gate or Player.instance
    /// exists in the loaded scene.
    /// </summary>
    public GameObject HookTo(ActorHook hook)
    {
        switch (hook)
        {
            case ActorHook.CameraGame:
                return FindObjectOfType<GameCamera>().gameObject;
            case ActorHook.EnemyGame:
                return FindObjectOfType<Enemy>().gameObject;
            case ActorHook.PlayerGame:
                return Player.instance.gameObject;
            case ActorHook.ZoneExit:
                // Takes the first gate of type ZoneExit.
                return FindObjectsOfType<ZoneGate>().FirstOrDefault(g => g.Type == PortalGate.Types.ZoneExit).gameObject;
            default:
                // Fallback: an empty child named after the hook value.
                GameObject hookObject = new GameObject();
                hookObject.transform.parent = transform;
                hookObject.name = hook.ToString();
                return hookObject;
        }
    }

    public CutsceneDialogues Dialogue { get; private set; }

    public bool HasDialogue
    {
        get { return Dialogue != null; }
    }

    /// <summary>
    /// Returns null when the active cutscene does not implement ICutsceneInputEvents, or when its
    /// holders are not a List.
    /// </summary>
    public static List<CutsceneInputEventHolder> GetInputEventHolders()
    {
        if (!(CutsceneManager.Instance.ActiveCutscene is ICutsceneInputEvents))
            return null;

        return (CutsceneManager.Instance.ActiveCutscene as ICutsceneInputEvents).InputEventHolders as List<CutsceneInputEventHolder>;
    }

    [Serializable]
    public class CanvasElements
    {
        [Serializable]
        public class MatchDimension
        {
            public GameObject canvas;
            public GameObject blocker;
            public GameObject darken;
        }

        public MatchDimension height;
        public MatchDimension width;
    }
    #endregion

    [Serializable]
    public struct InputEventHolderItem
    {
        public GameObject holder;
        public CutsceneInputEventHolder.Types type;
    }
}
