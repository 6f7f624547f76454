/*
 * Base component for scripted cutscenes: it turns each inspector actor entry into an Actor
 * component, links the actors to one another and lets the initiator start. Setup first adds a
 * shared dialogue component when the subclass supplies dialogue settings. It then creates the
 * actors, attaching each one to its assigned object or to one found through HookTo. Play can hide
 * the scene UI and then polls Active.HasFinished once per frame. When that flag is set, Stop shows
 * the UI again, stops every actor and clears CutsceneManager.Instance.ActiveCutscene. Active must
 * be set before Play, because the polling coroutine reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Cutscenes are short animations that explains something to the player
public class Cutscene : MonoBehaviour {
  /// <summary>
  /// The values are set explicitly and are out of declaration order (MapZoneExitBalloon = 9 sits
  /// between 2 and 3), so a new entry needs an unused number, not just the next position.
  /// </summary>
  public enum Scenario {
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
    WorldEndNoMoreLevelsDialogue = 12
  }

  [Serializable]
  public class BaseSettings {
    [Header("General")]
    public string name;
    /// <summary>
    /// An auto-property, so Unity does not serialize it. PlayCutscene waits on it to end the
    /// cutscene.
    /// </summary>
    public bool HasFinished { get; set; }

    public SceneName scene;
    public Timing timing;
    public int level;
  }

  [Header("Scene UI")]
  public GameObject sceneUi;

  /// <summary>
  /// When true, Play hides sceneUi and Stop shows it again, so sceneUi must be assigned.
  /// </summary>
  public bool turnOffUi =true;

  [Header("Cutscene Actors")]
  public CutsceneActor[] cutsceneActors;
  /// <summary>
  /// Filled by Setup with the Actor components it creates. Stop calls Stop on each one.
  /// </summary>
  internal List<Actor> actorRoles = new List<Actor>();

  [Serializable]
  public class CutsceneActor {
    public string name = "None";
    public GameObject gameObject;
    public Actor.Role role;
    public ActorHook hookTo;
    public bool isInitiator;
  }

  // A set of events that happens in a cutscene
  [Serializable]
  public struct InputEventHolderItem {
    public GameObject holder;
    public CutsceneInputEventHolder.Types type;
  }

  [Serializable]
  public class CanvasElements {
    [Serializable]
    public class MatchDimension {
      public GameObject canvas;
      public GameObject blocker;
      public GameObject darken;
    }

    public MatchDimension height;
    public MatchDimension width;
  }

  public BaseSettings Active { get; set; }

  public CutsceneDialogues Dialogue { get; private set; }
  /// <summary>
  /// True only after SetupDialogue has created a CutsceneDialogues component.
  /// </summary>
  public bool HasDialogue => Dialogue != null;

  // An enumerator that tells the cutscene which timing it should be activate
  public enum Timing {
    OnLevelButtonReached,
    OnSceneLoaded,
    OnLevelPassed,
    OnLevelBegin,
    OnZoneExitReached,
    OnZonePassed
  }

  public enum ActorHook {
    None,
    PlayerGame,
    EnemyGame,
    CameraGame,
    ZoneExit
  }

  /// <summary>
  /// The base version ignores timing and level. It is true only when Active is set and the active
  /// scene matches Active.scene.
  /// </summary>
  public virtual bool ShouldPlay(Timing timing, int level) {
    return Active != null && IsInRightScene(Active.scene);
  }

  // Checks the name of the current scene
  protected bool IsInRightScene(SceneName scnNameEnum) {
    // Matches exact scene names. For example, SceneName.HalloweenMap matches only "Halloween Map"
    // with the space, and any enum value without a case gives false.
    string sceneName = SceneManager.GetActiveScene().name;
    switch (scnNameEnum) {
      case SceneName.Map:
        return sceneName == "Map";
      case SceneName.Game:
        return sceneName == "Game";
      case SceneName.HalloweenMap:
        return sceneName == "Halloween Map";
      case SceneName.ChristmasMap:
        return sceneName == "Christmas Map";
      case SceneName.Mansion:
        return sceneName == "Mansion";
      default:
        return false;
    }
  }

  // Disables the other elements in the heirachy to display the cutscene first
  public virtual void Play() {
    if (turnOffUi) {
      sceneUi.SetActive(false);
    }
    // The coroutine runs on this component, so Unity stops it if this object is disabled or
    // destroyed.
    StartCoroutine(PlayCutscene());
  }

  // Once the cutscene ends it will enable the rest of the elements in the heirachy again
  public virtual void Stop() {
    if (turnOffUi) {
      sceneUi.SetActive(true);
    }

    actorRoles.ForEach(a => a.Stop());

    // Once this is cleared, GetInputEventHolders returns null.
    CutsceneManager.Instance.ActiveCutscene = null;
  }

  private IEnumerator PlayCutscene() {
    // Checks once per frame until something else sets Active.HasFinished. Stop is reached only
    // from here.
    while (!Active.HasFinished) {
      yield return new WaitForEndOfFrame();
    }

    Stop();
  }


  public void SetupDialogue() {
    // A dialogue is created only when the subclass implements DialogueScenario.IOwner and returns
    // non-null DialogueSettings. The component goes on the shared CutsceneManager.DialogueCanvas,
    // not on this object.
    if (this is DialogueScenario.IOwner) {
      var iHasDialogue = this as DialogueScenario.IOwner;

      if (iHasDialogue.DialogueSettings != null) {
        Dialogue = CutsceneManager.DialogueCanvas.AddComponent<CutsceneDialogues>();
        Dialogue.Setup(iHasDialogue.DialogueSettings);
      }
    }
  }

  public virtual void Setup() {
    SetupDialogue();
    Actor startActor = null;
    for (int i = 0; i < cutsceneActors.Length; i++) {
      // Inactive actor objects are switched on first, because Unity does not run Awake on
      // components added to an inactive object.
      if (cutsceneActors[i].gameObject != null && !cutsceneActors[i].gameObject.activeInHierarchy) {
        cutsceneActors[i].gameObject.SetActive(true);

      }
      // Null for a role with no case in CreateActorRoleType. Such an entry is not added, but it
      // can still be marked initiator, which leaves startActor null.
      Actor actor = CreateActorRoleType(cutsceneActors[i]);
      if (actor != null) {
        actor.Setup(this);
        actorRoles.Add(actor);
      }

      // If several entries are initiators, the last one wins.
      if (cutsceneActors[i].isInitiator) { startActor = actor; }


    }

    //Set up actor cue events
    foreach (Actor actor in actorRoles) {
      // Each actor's listener is added to every other actor, never to itself. With 3 actors this
      // makes 6 subscriptions.
      foreach (Actor thisActor in actorRoles) {
        if (thisActor != actor) {
          thisActor.AddStateListener(actor.StateListener);
        }
      }
    }

    // Let the initiating actor start the cutscene
    if (startActor != null) {
      // Go runs only after all listeners are wired, so the initiator's first state change reaches
      // every other actor.
      startActor.Go();
    }
  }

  #region Actor Role Methods
  /// <summary>
  /// When the entry has no object, the one from HookTo is written back into the entry. The
  /// component matching the role is then added, and an unlisted role returns null.
  /// </summary>
  public Actor CreateActorRoleType(Cutscene.CutsceneActor cutsceneActor) {
    if (cutsceneActor.gameObject == null) {
      cutsceneActor.gameObject = HookTo(cutsceneActor.hookTo);
    }

    switch (cutsceneActor.role) {


      case Actor.Role.LockGateMapCamera:
        return cutsceneActor.gameObject.AddComponent<ActorLockMapGateCamera>();

      case Actor.Role.LockGateMapVillain:
        return cutsceneActor.gameObject.AddComponent<ActorLockMapGateVillain>();

      case Actor.Role.SpecialMapPortalPlayer:
        return cutsceneActor.gameObject.AddComponent<ActorSpecialMapPortalPlayer>();

      case Actor.Role.MansionIntro:
        return cutsceneActor.gameObject.AddComponent<ActorMansionIntroMansion>();

      case Actor.Role.MansionIntroMap:
        return cutsceneActor.gameObject.AddComponent<ActorMansionIntroMap>();

      case Actor.Role.GameTutorialLevel1Controller:
        return cutsceneActor.gameObject.AddComponent<ActorGameTutorialLevel1Controller>();

      case Actor.Role.GameTutorialLevel2Controller:
        return cutsceneActor.gameObject.AddComponent<ActorGameTutorialLevel2Controller>();

      case Actor.Role.GameTutorialLevel3Controller:
        return cutsceneActor.gameObject.AddComponent<ActorGameTutorialLevel3Controller>();

      case Actor.Role.MapWalkerPlayer:
        return cutsceneActor.gameObject.AddComponent<ActorMapWalkPlayer>();

      case Actor.Role.MapZoneExitBalloon:
        return cutsceneActor.gameObject.AddComponent<ActorMapZoneExitBalloon>();


      case Actor.Role.TravelLogIntroMain:
        return cutsceneActor.gameObject.AddComponent<ActorTravelLogIntroTravelLog>();

      case Actor.Role.WorldEndNoMoreLevelsMessage:
        return cutsceneActor.gameObject.AddComponent<ActorMapWorldEndNoMoreLevelsMessage>();

      case Actor.Role.WorldEndNoMoreLevelsDialogue:
        return cutsceneActor.gameObject.AddComponent<ActorMapWorldEndNoMoreLevelsDialogue>();


      default:
        return null;
    }
  }
  #endregion

  #region Actor Hook Methods
  public GameObject HookTo(ActorHook hook) {

    // None and any unlisted hook create a new empty child of this cutscene named after the hook,
    // such as "None".
    switch (hook) {
      case ActorHook.CameraGame:
        return (FindObjectOfType<GameCamera>()).gameObject;
      case ActorHook.EnemyGame:
        return (FindObjectOfType<Enemy>()).gameObject;
      case ActorHook.PlayerGame:
        return Player.instance.gameObject;
      case ActorHook.ZoneExit:
        // Takes the first ZoneGate whose Type is ZoneExit.
        return FindObjectsOfType<ZoneGate>().FirstOrDefault(g => g.Type == PortalGate.Types.ZoneExit).gameObject;
      default:
        GameObject newTransform = new GameObject();
        newTransform.transform.parent = transform;
        newTransform.name = hook.ToString();
        return newTransform;
    }

  }
  #endregion

  #region GetInputEvent Methods
  public static List<CutsceneInputEventHolder> GetInputEventHolders() {
    // Returns null when there is no active cutscene or it does not implement ICutsceneInputEvents.
    // The later `as` cast also gives null if InputEventHolders is not a
    // List<CutsceneInputEventHolder>.
    if (!(CutsceneManager.Instance.ActiveCutscene is ICutsceneInputEvents)) {
      return null;
    }

    return (CutsceneManager.Instance.ActiveCutscene as ICutsceneInputEvents).InputEventHolders as List<CutsceneInputEventHolder>;
  }

  #endregion
}
