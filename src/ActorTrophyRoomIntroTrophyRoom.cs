/*
 * Runs the trophy room intro: Go puts the state machine into Wait, which waits about four seconds
 * and then starts the cutscene dialogue. When the dialogue finishes, the settings are marked
 * finished and the trophy room event system is turned back on. A static Instance gives other code
 * access to the first actor that wakes, and it is cleared when an actor is destroyed. Setup has to
 * run before Go, because the states read the manager and settings it stores.
 */
using UnityEngine;


public class ActorTrophyRoomIntroTrophyRoom : ActorOld
{
	private CutsceneTrophyRoomIntroMain mngr;
	private CutsceneTrophyRoomIntroMain.Settings settings;
	private States states;
	public ActorTrophyRoomIntroTrophyRoom() { }

	public override Role Type
	{
		get
		{
			return Role.TrophyRoomIntro;
		}
	}

	public override int GetStateID(int stateId)
	{
		return states.GetStateID(stateId);
	}

	public static ActorTrophyRoomIntroTrophyRoom Instance { get; set; }

	protected override void Awake()
	{
		// Only the first actor to wake is kept; later ones leave Instance unchanged.
		if (Instance == null)
		{
			Instance = this;
		}
	}

	protected override void OnDestroy()
	{
		Instance = null;
	}

	public override void Setup(CutsceneOld scenario)
	{
		this.mngr =  scenario as CutsceneTrophyRoomIntroMain;
		this.settings = mngr.Active as CutsceneTrophyRoomIntroMain.Settings;
		states = new States(Type);
		sm = new ActorStateMachine(this);
		base.Setup(null);
	}
   

	public void ToggleDarkenItem(GameObject item, bool toggle)
	{
		mngr.bgDarken.SetActive(toggle);
		item.SetActive(toggle);
	}

	/// <summary>
	/// Can be called from outside to restart the wait, and Go also uses it to begin.
	/// </summary>
	public void OnArtefactInitialized()
	{
		sm.SetState(States.Wait);
	}
   
	
	protected override void SetupStateMachine()
	{
		// This local is captured by both Wait callbacks and starts as a delay, not a time.
		float waitTime = 4;
		sm.AddState(States.Wait,() => 
		{
			// On entry the delay becomes an absolute deadline, e.g. entering at Time.time 10 gives
			// 14.
			waitTime += Time.time;
		},() => 
		{
			if (Time.time > waitTime)
			{
				sm.SetState(States.Dialogue);
			}
		});
		sm.AddState(States.Dialogue,() => 
		{
			mngr.Dialogue.StartDialogue();
		},() => 
		{
			if (mngr.Dialogue.HasFinished)
			{
				settings.HasFinished = true;
				// Turns input back on through the trophy room cycle once the dialogue is done.
				TrophyRoom.Cycle.Instance.eventSystem.SetActive(true);
			}
		});
		
      
		sm.AddState(States.None);
		sm.SetState(States.None);
	}

	public override void Go()
	{
		OnArtefactInitialized();
		base.Go();
	}
   

	public override void StateListener(ActorOld role)
	{

	}
	public class States : ActorOld.State
	{
		public static readonly int None = 0;
		public static readonly int Wait = 1;
		public static readonly int Dialogue = 2;

		
		public States(ActorOld.Role role) : base(role){ }
	}
}
