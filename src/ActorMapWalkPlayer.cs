/*
 * Walks the player character along the active map area's route during a map cutscene, entering or
 * leaving through a portal where the zone entrance or exit is a true portal. Go puts the character
 * on the route's current step and chooses how movement starts: a portal appearance, a delayed
 * start behind a gate trigger on the last level, or at once. In Moving, the mover's owner
 * interface works the route: Next supplies each further target and OnPathFinished chooses
 * dialogue, a portal exit or an immediate finish. Each of these ends sets settings.HasFinished; in
 * the Halloween area that waits until the reward popup closes.
 */
using System;

using UnityEngine;

public class ActorMapWalkPlayer : ActorCharacter, ActorComponentPortal.IOwner, ActorComponentMover.IOwner
{
    private CutsceneMapWalkPlayer mngr;
    private CutsceneMapWalkPlayer.Settings settings;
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
            Moving = 6,
            Delay = 7;

        public States(ActorOld.Role role) : base(role) { }
    }
    
    public override ActorOld.Role Type { get { return ActorOld.Role.MapWalkerPlayer; } }

    public override int GetStateID(int stateId)
    {
        return states.GetStateID(stateId);
    }

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneMapWalkPlayer;
        settings = mngr.Active as CutsceneMapWalkPlayer.Settings;
        states = new States(Type);

        // sm must exist before SetupStateMachine registers states on it.
        sm = new ActorStateMachine(this);
        base.Setup();

        Portal = new ActorComponentPortal(mngr.playerPortal, this);

        Mover = new ActorComponentMover(this);
    }

    MapRoute Route { get { return MapArea.Active.Route; } }

    void ToggleNextGate(bool enable)
    {
        // Finds the area that follows the active one in the active zone. If that area or its gate
        // is missing, nothing is toggled.
        MapArea nextArea = MapArea.GetInScene(Zone.Active.NextArea(MapArea.Active.area));
        if (nextArea != null && nextArea.areaGate != null) 
        {
            nextArea.areaGate.Toggle(enable);
        }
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

        sm.AddState(States.Moving,
            onEnter:    () => 
            {
                mainAnimator.SetBool(Strings.AnimatorParameters.Moving, true);
                Mover.Go(next: Route.Target());
            },
            onUpdate:   () =>
            {
                Mover.Update();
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

    public bool Next(ref Transform next)
    {
        // At an area gate, closes the next area's gate and shows this gate's overlay. When there
        // is no overlay, both steps are skipped.
        if ( Route.IsOnAreaGate && MapArea.Active.areaGate.overlay != null)
        {
            ToggleNextGate(false);
            MapArea.Active.areaGate.overlay.SetActive(true);
        }

        // Returns false when the route says not to move or gives no target.
        next = !Route.ShouldMove ? null : Route.Target();

        return next != null;
    }

    public void OnPathFinished()
    {
        // At the zone exit, the active gate's area is recorded as unlocked before the dialogue,
        // portal or plain finish is chosen.
        if (Route.IsOnZoneExit) {   CognitoWrapper.SetAreaUnlocked(Gate.Active.Area); }

        if (mngr.HasDialogue)
        {
            sm.SetState(States.Speaking);
        }
        else if (Route.IsOnZoneExit && MapArea.Active.zoneExit.isTruePortal)
        {
            sm.SetState(States.Disappearing);
        }
        else
        {
            // Plain finish: stops any camera following, leaves the state machine idle and marks
            // the cutscene done directly.
            if (MapCamera.IsFollowing) { MapCamera.Instance.StopFollowing(); }
            sm.SetState(States.None);
            settings.HasFinished =  true;
        }
    }

    /// <summary>
    /// Distance per frame, not per second: speed 3 at 0.02 s per frame gives 0.06 units.
    /// </summary>
    public float Speed { get { return mngr.speed * Time.deltaTime; } }

    public ActorComponentPortal Portal { get; private set; }

    public void OnAppearedFromPortal()
    {
        StartMoving();
    }

    public void OnDisappearedIntoPortal()
    {
        // Only a disappearance at the zone exit leads on; anywhere else the callback does nothing.
        if (Route.IsOnZoneExit)
        {
           if (MapArea.Active.area == Area.Type.Halloween)
            {
                // In the Halloween area, 50 gold bars are added when the reward popup opens. The
                // finish waits until the popup closes, then 1 s more through
                // SetDisappearedDelayed.
                RewardPopup.Opened.AddListener(RewardForHalloween);
                MapReferences.Instance.eventSystem.SetActive(true);
                MapReferences.Instance.rewardPopup.gameObject.SetActive(true); 
                RewardPopup.Closed.AddListener(SetDisappearedDelayed);
            }
           else
            {
                SetDisappeared();
            }
        }
    }

    public void RewardForHalloween()
    {
        GoldBars.Current += 50;
    }

    public void SetDisappearedDelayed()
    {
       Invoke("SetDisappeared", 1f);
    }

    public void SetDisappeared()
    {
        if (MapCamera.IsFollowing) { MapCamera.Instance.StopFollowing(); }
        sm.SetState(States.Disappeared);
    }

    public void StartMoving()
    {
        sm.SetState(States.Moving);
    }

    public override void Go()
    {
        transform.position = Route.Current.transform.position; // move to the route's current step position

        // The step after the current one is used here only to set the facing direction.
        MapRoute.Step next = Route.Next(true);
        
        SetOrientation(transform.position, next.transform.position);

        // At a zone entrance the next area's gate is closed, whether or not the entrance is a
        // portal.
        if (Route.IsOnZoneEntrance) 
        {
            ToggleNextGate(false);
        }

        if (Route.IsOnZoneEntrance && MapArea.Active.zoneEntrance.isTruePortal)
        {
            sm.SetState(States.Appearing);
        }
        else if (Route.IsOnLastLevel && Gate.Active != null)
        {
            // The same delay holds back both the start of movement and the camera following while
            // the active gate plays its trigger.
            float delay = mngr.GetGatePassDelay(Gate.Active.Area);

            Invoke("StartMoving", delay);

            MapCamera.Instance.StartFollowing(transform, delay);

            Gate.Active.Trigger();
        }
        else
        {
            StartMoving();
        }

        base.Go();
    }

    public override void StateListener(ActorOld role) {}
}
