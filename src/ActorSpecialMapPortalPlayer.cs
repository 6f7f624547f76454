/*
 * Moves the player between a cutscene's from and to points around a special portal, in one of two
 * modes the manager chooses. In the entering cutscene, Go places the character at settings.from
 * and starts the portal appearance. The appear callback then starts FromEntrancePortal, which
 * walks to settings.to and either speaks or finishes. In the exit cutscene, Go walks straight to
 * settings.to, the character disappears into the portal, and the disappear callback moves to
 * Disappeared, which finishes. If neither mode applies, the state stays None.
 */
using System;

using UnityEngine;

public class ActorSpecialMapPortalPlayer : ActorCharacter, ActorComponentPortal.IOwner, ActorComponentMover.IOwner
{
    private CutsceneMapSpecialPortal mngr;
    private CutsceneMapSpecialPortal.Settings settings;
    private States states;

    public class States : ActorOld.State
    {
        public static readonly int
            None = 0,
            Idle = 1,
            Speaking = 2,
            Appearing = 3,
            Disappearing = 4,
            Disappeared = 5,
            FromEntrancePortal = 6,
            ToExitPortal = 7,
            Moving = 8;

        public States(ActorOld.Role role) : base(role) { }
    }
    
    public override ActorOld.Role Type { get { return ActorOld.Role.SpecialMapPortalPlayer; } }

    public override int GetStateID(int stateId)
    {
        return states.GetStateID(stateId);
    }

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneMapSpecialPortal;
        settings = mngr.Active as CutsceneMapSpecialPortal.Settings;
        states = new States(Type);

        sm = new ActorStateMachine(this);
        base.Setup();

        Portal = new ActorComponentPortal(mngr.playerPortal, this);

        // The mover is created, but the states move the character themselves with MoveTowards.
        // Next always returns false and OnPathFinished does nothing.
        Mover = new ActorComponentMover(this);
    }

    protected override void Update()
    {
        Portal.Update();
        base.Update();
    }

    protected override void SetupStateMachine()
    {
        sm.AddState(States.Appearing,
            onEnter:    () => { Portal.AppearFrom(); });

        sm.AddState(States.FromEntrancePortal, 
            onEnter:    () =>
            {
                mainAnimator.SetBool(Strings.AnimatorParameters.Moving, true);
            }, 
            onUpdate:   () =>
            {   
                // Arrival threshold of 0.05 units. MoveTowards never overshoots, so the distance
                // keeps shrinking until this check passes.
                if (Vector2.Distance(transform.position, settings.to.position) < .05f) 
                {
                    if (mngr.HasDialogue)
                    {
                        sm.SetState(States.Speaking);
                    }
                    else 
                    {
                        settings.HasFinished = true;

                        sm.SetState(States.None);
                    }     
                } 
                else 
                {
                    transform.position = Vector3.MoveTowards(transform.position, settings.to.position, Speed);
                }
            },
            onLeave:    () => 
            {
                mainAnimator.SetBool(Strings.AnimatorParameters.Moving, false);
                // Snaps exactly onto the target, removing the leftover of up to 0.05 that the
                // arrival check allows.
                transform.position = settings.to.position;
            });

        
        // settings.HasFinished is set when Speaking is left, which happens once the dialogue
        // reports finished.
        sm.AddState(States.Speaking,
            onEnter:    () => { mngr.Dialogue.StartDialogue(); },
            onUpdate:   () => 
            {
                if (mngr.Dialogue.HasFinished) 
                {
                    sm.SetState(States.None);
                }
            },
            onLeave:    () => { settings.HasFinished = true; });
        

        sm.AddState(States.ToExitPortal, 
            onEnter:    () => 
            {
                mainAnimator.SetBool(Strings.AnimatorParameters.Moving, true);
            }, 
            onUpdate:   () => 
            {
                if (Vector2.Distance(transform.position, settings.to.position) < .05f) 
                {
                    sm.SetState(States.Disappearing);
                } 
                else 
                {
                    transform.position = Vector3.MoveTowards(transform.position, settings.to.position, Speed);
                }
            },
            onLeave:    () => 
            {
                mainAnimator.SetBool(Strings.AnimatorParameters.Moving, false);
            });

        sm.AddState(States.Disappearing, onEnter: () =>
        {
            Portal.DisappearInto();
        });
        
        sm.AddState(States.Disappeared, onEnter: () =>
        {
            settings.HasFinished = true;
        });
        
        sm.AddState(States.None);

        sm.SetState(States.None); 
    }

    public ActorComponentMover Mover { get; set; }

    public void OnPathFinished() { }
    public bool Next(ref Transform transform) { return false; }

    /// <summary>
    /// Per-frame step at 2.5 units/s: at 60 fps that is about 0.042 units, so a 2-unit walk takes
    /// 0.8 s.
    /// </summary>
    public float Speed { get { return 2.5f * Time.deltaTime; } }

    public ActorComponentPortal Portal { get; private set; }

    public void OnAppearedFromPortal()
    {
        // Only the entering cutscene goes on after appearing; the exit cutscene never starts an
        // appearance.
        if (mngr.IsTheEnteringCutscene)
        {
            sm.SetState(States.FromEntrancePortal);
        }
    }

    public void OnDisappearedIntoPortal()
    {
        // Only the exit cutscene finishes on disappearing.
        if (mngr.IsTheExitCutscene)
        {
            sm.SetState(States.Disappeared);
        }
    }

    public override void Go()
    {
        if (mngr.IsTheEnteringCutscene)
        {
            transform.position = settings.from.position;

            sm.SetState(States.Appearing);
        }
        else if (mngr.IsTheExitCutscene)
        {
            sm.SetState(States.ToExitPortal);
        }
        
        // Runs after any repositioning, so the character faces settings.to from where it really
        // starts.
        SetOrientation(transform.position, settings.to.position);

        base.Go();
    }

    public override void StateListener(ActorOld role) {}
}
