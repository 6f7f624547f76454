/*
 * Plays the cutscene's active dialogue as an actor. Setup binds the manager and its settings and
 * builds a state machine; Go enters Speaking unless IsActing is set, Speaking polls the dialogue
 * until it finishes, and a later callback marks the settings finished.
 */
using System;

public class ActorSpecialZoneEnter : ActorOld {
	
	CutsceneSpecialZoneEnter mngr;
	CutsceneSpecialZoneEnter.Settings settings;
	
	States states;
	
	public static bool IsActing { get; private set; }
	public override ActorOld.Role Type { get { return ActorOld.Role.SpecialZoneEnter; } }
	
	public override int GetStateID(int stateId) {
		return states.GetStateID(stateId);
	}
	
	public override void Setup(CutsceneOld scenario) {
		// The scenario must be a CutsceneSpecialZoneEnter whose Active is its Settings; otherwise
		// the as-casts leave mngr or settings null.
		mngr = scenario as CutsceneSpecialZoneEnter;
		settings = mngr.Active as CutsceneSpecialZoneEnter.Settings;
		
		states = new States(Type);
		
		sm = new ActorStateMachine(this);
		base.Setup(null);
	}

	//Sets up State Machine
	protected override void SetupStateMachine() {
		
		sm.AddState(States.Speaking, delegate {
			mngr.Dialogue.StartDialogue();
		},
		delegate {
			if(mngr.Dialogue.HasFinished) {
				sm.SetState(States.None);
			}
		},
		delegate {
			// The string must match OnSpeakingFinsihed exactly; settings are marked finished one
			// second after this callback runs.
			Invoke("OnSpeakingFinsihed", 1f);
		});
		
		sm.AddState(States.None);
		
		sm.SetState(States.None);
	}

	void OnSpeakingFinsihed () {
		settings.HasFinished = true;
	}
	
	public override void Go() {
		if (!IsActing) {
			sm.SetState (States.Speaking);
		}
		base.Go();
	}
	
	public override void StateListener(ActorOld role) {
	}
	
	public class States : ActorOld.State {
		/// <summary>
		/// Left at the default 0, so it differs from Speaking's 1.
		/// </summary>
		public static readonly int None;
		
		public States(ActorOld.Role role) : base(role) {}
		public static readonly int Speaking = 1;
	}
}
