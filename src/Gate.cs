/*
 * Controls one area's gate on the map. Initialize binds the gate to an area and wires its child
 * button. SetUnlockState decides whether the gate is ready, and Trigger and then Activate record
 * the unlock, raise Area.Unlocked and adjust the UI and camera. A static Active property holds a
 * single gate shared by all instances. A pointing-hand indicator appears when the level
 * requirement is met but stars fall short, and one PlayerPrefs key, shared by every gate, stores
 * whether it was shown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Gate : MonoBehaviour {
    public enum State {
        Locked,
        Unlocked
    }

    [System.Serializable]
    public struct SpecialMapObject {
        public enum State {
            Activate,
            Deactivate,
            Reparent
        }

        public Gate.State gateState;
        public Gate.Event onEvent;
        public State state;
        public GameObject gameObject;
        public Transform newParent;

        /// <summary>
        /// Reparent uses SetParent's default, which keeps the world position; a null newParent
        /// moves the object to the scene root.
        /// </summary>
        public void SetState() {
            switch (state) {
                case State.Activate:
                    gameObject.SetActive(true);
                    break;
                case State.Deactivate:
                    gameObject.SetActive(false);
                    break;
                case State.Reparent:
                    gameObject.transform.SetParent(newParent);
                    break;
                default:
                    break;
            }
        }
    }

    public enum Event {
        Start,
        Lock,
        Unlock
    }

    [Header("Gate Objects")]
    public GameObject     overlay;
    public Hotspots       hotspots;

    /// <summary>
    /// Starts as Locked. SetUnlockState or Activate switch it to Unlocked, and
    /// SpecialMapObject.gateState is matched against it.
    /// </summary>
    internal State state = State.Locked;
    protected Animator    animator;
    protected Button      button;
    private GameObject    _gateIndicator;

    public virtual Area.Type Area { get; private set; }

    public virtual Area.Type Previous { get; set; }

    public virtual Area.Type Next { get; set; }

    [System.Serializable]
    public struct Hotspots {
        public Transform hotspot;
        public Transform gateIndicator;
    }

    /// <summary>
    /// Sets the area that every requirement check reads, then finds the animator and button among
    /// the children, inactive ones included; the button gets listeners only if one is found.
    /// </summary>
    internal virtual void Initialize(Area.Type area) {
        Area = area;

        animator = GetComponentInChildren<Animator>(true);
        button   = GetComponentInChildren<Button>(true);

        if (button != null) {
            SetButton();
        }
    }

    /// <summary>
    /// If the requirement is met, the gate only becomes Active and Unlocked, without calling
    /// Activate. Otherwise, if the level is reached but stars fall short and no indicator exists
    /// yet, it shows and records the tap indicator and returns.
    /// </summary>
    public void SetUnlockState() {
        if (IsRequirementMet) {
            Active = this;
            state  = State.Unlocked;
        } else {
            if (ShouldShowIndicator) {
                TapIndicatorShown = true;

                return;
            }

            Trigger();
        }
    }

    /// <summary>
    /// Ready means not yet unlocked, with both the level requirement and the star requirement met.
    /// </summary>
    public virtual bool IsRequirementMet => !Area.WasUnlocked() && Area.WasLevelRequirementMet() && Area.WasStarRequirementMet();

    /// <summary>
    /// Gold bars bypass the requirement check, and only that path can also play a cutscene, when
    /// CutsceneManager reports one due at the level-passed timing.
    /// </summary>
    internal void Trigger(bool goldBarsUsed = false) {
        if (IsRequirementMet || goldBarsUsed) {
            Activate();

            if (goldBarsUsed) {
                if (CutsceneManager.ShouldPlay(CutsceneOld.Timing.OnLevelPassed)) {
                    CutsceneManager.Play();
                }
            }
        }
    }

    const string GATE_TAP = "GateTapIndicatorShown";

    /// <summary>
    /// True only when the level requirement holds, the star requirement does not, and no indicator
    /// object exists yet.
    /// </summary>
    private bool ShouldShowIndicator => _gateIndicator == null && !Area.WasUnlocked() && Area.WasLevelRequirementMet() && !Area.WasStarRequirementMet();

    /// <summary>
    /// global:: is needed because this class's own Area property hides the static Area class.
    /// Listeners of Unlocked run synchronously, before Active is cleared and state is set.
    /// </summary>
    protected virtual void Activate() {
        CognitoWrapper.SetAreaUnlocked(Area);
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Cutscene, true);
        global::Area.Unlocked.Invoke(Area);
        MapCamera.SetMaxY(Area);
        Active = null;
        state  = State.Unlocked;
    }

    internal void Toggle(bool enable) {
        if (animator != null) {
            animator.gameObject.SetActive(enable);
        }
    }

    public void IndicatorToggle(bool enable) {
        if (enable) {
            // Reuses an existing indicator, otherwise instantiates the pointing-hand prefab under
            // the gate-indicator hotspot; it is then scaled up and shifted 100 units lower on
            // world z.
            _gateIndicator = _gateIndicator != null ? _gateIndicator : Instantiate(MapAnimator.instance.pointingHandPrefab, hotspots.gateIndicator);
            _gateIndicator.transform.localScale = Vector3.one * 120f;

            var p = _gateIndicator.transform.position;
            p.z -= 100f;
            _gateIndicator.transform.position = p;

            _gateIndicator.GetComponent<Animator>().SetTrigger(Strings.AnimatorParameters.Point);
            _gateIndicator.SetActive(enable);
        } else if (_gateIndicator != null) {
            // Once Destroy takes effect, Unity's null check treats the field as null, so a later
            // enable instantiates a new indicator and ShouldShowIndicator can hold again.
            Destroy(_gateIndicator);
        }
    }

    /// <summary>
    /// Clicks run OnClickAction and then the small button sound, in the order the listeners were
    /// added.
    /// </summary>
    protected void SetButton() {
        button.onClick.AddListener(OnClickAction);
        button.onClick.AddListener(MapAudio.Instance.PlaySmallButton);
    }

    /// <summary>
    /// Subclasses can override this; the default opens the not-enough-stars popup.
    /// </summary>
    protected virtual void OnClickAction() {
        InvokeNotEnoughStarsPopup();
    }

    private void InvokeNotEnoughStarsPopup() {
        Active = this;
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.UnlockZone, true);
    }

    /// <summary>
    /// One static slot shared by all gates: SetUnlockState and the popup set it, and Activate
    /// clears it.
    /// </summary>
    public static Gate Active { get; set; }

    /// <summary>
    /// The getter reads only the stored flag, not whether the indicator object exists. The setter
    /// shows or removes the indicator and stores 1 or 0 under the one shared key.
    /// </summary>
    public bool TapIndicatorShown {
        get {
            return PlayerPrefs.GetInt(GATE_TAP, 0) == 1;
        }
        set {
            IndicatorToggle(value);

            var i = value ? 1 : 0;
            PlayerPrefs.SetInt(GATE_TAP, i);
        }
    }

    public void DebugRequirement() {
        Debug.Log($"(!Area.WasUnlocked() {!Area.WasUnlocked()}, Area.WasLevelRequirementMet() {Area.WasLevelRequirementMet()}, Area.WasStarRequirementMet() {Area.WasStarRequirementMet()}");
    }

    SpecialMapObject[] specialMapObjects;

    /// <summary>
    /// Applies each configured object whose onEvent equals the given event and whose gateState
    /// equals the gate's current state. For example, an Unlock event after Activate picks the
    /// entries marked Unlocked.
    /// </summary>
    private void HandleMapObjectsState(Event gateEvent) {
        var spos = specialMapObjects.Where(smo => smo.onEvent == gateEvent && smo.gateState == state).ToArray();

        for (var i = 0; i < spos.Length; i++) {
            spos[i].SetState();
        }
    }
}
