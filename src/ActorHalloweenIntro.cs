/*
 * Runs the Halloween intro cutscene actor, which starts idle in None. Go plays the dialogue in the
 * Speaking state; once it ends, the actor either highlights the pumpkin portal in Zone1 or sets
 * the static IsActing flag and travels there. The Go that runs after travel sees the flag, skips
 * the dialogue and does the highlight.
 */
using UnityEngine;

public class ActorHalloweenIntro : ActorOld {
    private CutsceneHalloweenIntro mngr;
    private CutsceneHalloweenIntro.Settings settings;
    private States states;
    /// <summary>
    /// Static, so the flag carries from the instance that calls Map.TravelTo to whichever
    /// instance's Go runs next; cleared after the highlight.
    /// </summary>
    public static bool IsActing { get; private set; }

    public override Role Type { get { return Role.HalloweenIntro; } }

    public override int GetStateID(int stateId) {
        return states.GetStateID(stateId);
    }

    public override void Setup(CutsceneOld scenario) {
        mngr = scenario as CutsceneHalloweenIntro;
        settings = mngr.Active as CutsceneHalloweenIntro.Settings;
        states = new States(Type);
        sm = new ActorStateMachine(this);
        base.Setup(null);
    }

    protected override void SetupStateMachine() {
        // The update callback switches to None once the dialogue has finished, and leaving
        // Speaking calls OnSpeakingFinsihed by name one second later.
        sm.AddState(States.Speaking, () => { mngr.Dialogue.StartDialogue(); }, () => { if (mngr.Dialogue.HasFinished) { sm.SetState(States.None); } }, () => { Invoke("OnSpeakingFinsihed", 1f); });
        sm.AddState(States.None);
        sm.SetState(States.None);
    }

    public class States : State {
        public States(Role role) : base(role) { }
        /// <summary>
        /// Only Speaking is initialised, so None keeps the default value 0.
        /// </summary>
        public static readonly int None, Speaking = 1;
    }

    private void OnSpeakingFinsihed() {
        if (Zone.Active.type == Zone.Type.Zone1) {
            CenterAndHighlightPumpkin();
        }
        else {
            IsActing = true;
            Map.TravelTo(Zone.Type.Zone1);
        }
    }

    private void CenterAndHighlightPumpkin() {
        // gather previous params
        var oldPos = mngr.portal.GetComponent<RectTransform>().anchoredPosition3D;

        // center the scene
        MapCamera.Instance.SetY(0f);
        mngr.uiBlocker.SetActive(true);

        // darken the rest of the scene
        mngr.bgDarken.SetActive(true);
        var uiParent = mngr.bgDarken.transform.parent;
        // Reparenting can shift the anchored position, so the value read before the move is
        // restored.
        mngr.portal.transform.SetParent(uiParent);
        mngr.portal.transform.SetAsLastSibling();
        mngr.portal.GetComponent<RectTransform>().anchoredPosition3D = oldPos;
        var pumpkin = mngr.portal.transform.GetChild(0);
        var fire = pumpkin.GetChild(0).GetComponent<ParticleSystemRenderer>();
        fire.sortingLayerName = "UI";
        // The portal parts are drawn on the UI layer bottom to top: background 301, glow 302, fire
        // 303, smoke 304.
        fire.sortingOrder = 303;
        var smoke = fire.transform.GetChild(0).GetComponent<ParticleSystemRenderer>();
        smoke.sortingLayerName = "UI";
        smoke.sortingOrder = 304;
        var pumpkinBg = pumpkin.GetChild(1).GetComponent<SpriteRenderer>();
        pumpkinBg.sortingLayerName = "UI";
        pumpkinBg.sortingOrder = 301;
        var pumpkinGlow = pumpkin.GetChild(2).GetComponent<SpriteRenderer>();
        pumpkinGlow.sortingLayerName = "UI";
        pumpkinGlow.sortingOrder = 302;

        // setup pumpkin
        mngr.portal.GetComponent<Gate>().TapIndicatorShown = true;
        var logo = mngr.portal.transform.GetChild(1).GetChild(1).GetChild(0);
        logo.position = new Vector3(logo.position.x, logo.position.y, 0f);
        logo.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 310;

        // update progression for extreme cases
        IsActing = false;
        // Marks the cutscene as done even when the highlight runs straight from Go.
        settings.HasFinished = true;
    }

    public override void Go() {
        if (!IsActing) {
            sm.SetState(States.Speaking);
        }
        else {
            CenterAndHighlightPumpkin();
        }

        base.Go();
    }

    public override void StateListener(ActorOld role) { }
}
