/*
 * Drives the map part of the trophy room intro cutscene as a small state machine: Go moves it from
 * None to Starting, which opens the cutscene's dialogue, then to Ending once the dialogue reaches
 * index 1. When the dialogue finishes, the mansion button is shown with the background darkening,
 * and the shared settings object is marked finished. Setup must run before any other member,
 * because it fills in the manager, settings and states that they use.
 */
using UnityEngine;
using Button = UnityEngine.UI.Button;

public class ActorTrophyRoomIntroMap : ActorOld
{
	private CutsceneTrophyRoomIntroMap mngr;
	private CutsceneTrophyRoomIntroMap.Settings settings;
	private States states;
	public ActorTrophyRoomIntroMap() { }

	public override Role Type
	{
		get
		{
			return Role.TrophyRoomIntroMap;
		}
	}

	public override int GetStateID(int stateId)
	{
		// Delegates to the States object built in Setup, so calling it before Setup throws.
		return states.GetStateID(stateId);
	}

	public override void Setup(CutsceneOld scenario)
	{
		// The manager and its active settings are stored before the state machine exists, because
		// the state callbacks read both.
		this.mngr =  scenario as CutsceneTrophyRoomIntroMap;
		this.settings = mngr.Active as CutsceneTrophyRoomIntroMap.Settings;
		states = new States(Type);
		sm = new ActorStateMachine(this);
		// Called last, after sm has been assigned.
		base.Setup(null);
	}
   

	/// <summary>
	/// The item and the shared background darkening are switched on or off together.
	/// </summary>
	public void ToggleDarkenItem(GameObject item, bool toggle)
	{
		mngr.bgDarken.SetActive(toggle);
		item.SetActive(toggle);
	}

   
	
	protected override void SetupStateMachine()
	{
		sm.AddState(States.Starting,() => 
		{
			mngr.Dialogue.StartDialogue();
		},() => 
		{
			// The dialogue is polled every update, and the machine moves on as soon as it reaches
			// index 1, before it has finished.
			if (mngr.Dialogue.IsOnIndex(1))
			{
				sm.SetState(States.Ending);
			}
		});

      
		sm.AddState(States.Ending,() => 
		{
		},() => 
		{
			if (mngr.Dialogue.HasFinished)
			{ 
				// This runs on each update once the dialogue has finished, so the button stays
				// active and the flag stays set.
				ToggleDarkenItem(mngr. mansionButton, true);
				settings.HasFinished = true;
			}
		});
      

      
		sm.AddState(States.None);
		sm.SetState(States.None);
	}

	public override void Go()
	{
		sm.SetState(States.Starting);
		base.Go();
	}
	
	public override void Stop()
	{
		
		// Stopping early still marks the cutscene finished, so anything polling HasFinished goes
		// on.
		settings.HasFinished = true;
		sm.SetState(States.None);
		base.Stop();
	}
   


	public override void StateListener(ActorOld role)
	{
        
	}
   
	public class States : ActorOld.State
	{
		public static readonly int None = 0;
		public static readonly int Starting = 1;
		public static readonly int Ending = 8;
        

		/// <summary>
		/// Passes the role to the base State, which GetStateID uses to map these ids.
		/// </summary>
		public States(ActorOld.Role role) : base(role){ }
	}
}
