/*
 * Plays a map cutscene in which a character comes out of a portal, may speak, then summons an
 * effect that shuts the next area gate, and leaves through the portal. Setup gets the cutscene
 * manager and its active settings and places the actor facing the effect point. Nothing starts
 * until the camera actor reports ScrolledUp, which moves this actor to Appearing. From there the
 * portal owner callbacks and the per-state timers run Appearing, Idle, optional Speaking, Summon,
 * LockNextGate, Disappearing and Disappeared. With no next gate she skips the summon and leaves
 * after Idle or the dialogue.
 */
using System;

using UnityEngine;

/// <summary>
/// On the map, behind the next gate a character jumps out, shouts,
/// appear out of nothing and keeps the next gate shut using her powers.
/// </summary>
public class ActorLockMapGateVillain : ActorCharacter, ActorComponentPortal.IOwner
{
    private CutsceneMapLockGate mngr;
    private CutsceneMapLockGate.Settings settings;
    private States states;

    private GameObject lockGateEffect;
    /// <summary>
    /// Seconds the lock effect lives. LockGateEffectCreate uses it as a relative delay, then the
    /// LockNextGate state adds Time.time to it and uses it as an absolute leave time.
    /// </summary>
    internal float _lockEffectLifesSpan = 3f;

    public class States : ActorOld.State
    {
        public static readonly int
            None = 0,
            Idle = 1,
            Speaking = 2,
            Appearing = 3,
            Disappearing = 4,
            Disappeared = 5,
            Summon = 6,
            LockNextGate = 7;

        public States(ActorOld.Role role) : base(role) { }
    }
    
    public override ActorOld.Role Type { get { return ActorOld.Role.LockGateMapVillain; } }

    public override int GetStateID(int stateId)
    {
        return states.GetStateID(stateId);
    }

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneMapLockGate;
        settings = mngr.Active as CutsceneMapLockGate.Settings;
        states = new States(Type);

        base.Setup();

        // This actor is the portal's owner, so the callbacks OnAppearedFromPortal and
        // OnDisappearedIntoPortal are what move the states on after each portal transition.
        Portal = new ActorComponentPortal(mngr.villainPortal, this);

        transform.position = settings.VillainPosition;

        SetOrientation(transform.position, settings.EffectPosition);
    }

    ParticleSystem[] Particles { get { return lockGateEffect.GetComponentsInChildren<ParticleSystem>(); } }

    internal void LockGateEffectCreate()
    {
        lockGateEffect = Instantiate(mngr.lockGateEffectPrefab, settings.EffectPosition, Quaternion.identity) as GameObject;
        lockGateEffect.transform.localScale *= settings.effectSize;
        foreach (var effect in Particles) { effect.Play(); }
        
        // Schedules the stop after _lockEffectLifesSpan seconds. LockNextGate calls this before
        // adding Time.time to that field, so the delay is still the plain 3 s.
        Invoke("LockGateEffectDestroy", _lockEffectLifesSpan);
    }

    internal void LockGateEffectDestroy()
    {
        if (lockGateEffect == null) { return; }
        
        foreach (var effect in Particles) { effect.Stop(); }

        // The particles are stopped first and the object is destroyed 2 s later, so particles
        // already emitted can fade out instead of vanishing.
        Destroy(lockGateEffect, 2);
    }

    protected override void Update()
    {
        Portal.Update();
        base.Update();
    }

    protected override void SetupStateMachine()
    {
        // Offset in seconds. onEnter adds Time.time to it, so onUpdate compares against an
        // absolute time; entering at Time.time 5.0 gives a deadline of 5.1.
        float idleTime = 0.1f;
        sm.AddState(States.Idle,
            onEnter: () => { idleTime += Time.time; },
            onUpdate: () => 
            {
                if (Time.time >= idleTime)
                {
                    // Dialogue comes first. If there is none, the villain summons only when a next
                    // gate exists; otherwise she leaves straight away.
                    if (mngr.HasDialogue) 
                    {
                        sm.SetState(States.Speaking);
                    } else if (mngr.NextGate != null) {
                        sm.SetState(States.Summon);
                    } else {
                        // Leaves straight through the portal, skipping the Disappearing state and
                        // its sound. OnDisappearedIntoPortal still moves her to Disappeared.
                        Portal.DisappearInto();
                        sm.SetState(States.None);
                    }
                }
            });

        sm.AddState(States.Speaking,
            onEnter:    () => { mngr.Dialogue.StartDialogue(); },
            onUpdate:   () => 
            {
                if (mngr.Dialogue.HasFinished) 
                {
                    if (mngr.NextGate != null) {
                        sm.SetState(States.Summon);
                    }
                    else {
                        Portal.DisappearInto();
                        sm.SetState(States.None);
                    }
                }
            },
            onLeave:    () => {});

        float summoningTime = 0.7f;
        sm.AddState(States.Summon,
            onEnter:    () => 
            {
                summoningTime += Time.time;
                mainAnimator.SetTrigger("summon");
            },
            onUpdate:   () => 
            {
                if (Time.time >= summoningTime) 
                {
                    sm.SetState(States.LockNextGate);
                }
            });

        // _gateToggled limits ToggleNextGate(true) to one call, because the time condition stays
        // true on every later frame.
        bool _gateToggled = false;
        float toggleGateAfter = 1.2f;
        sm.AddState(States.LockNextGate,
            onEnter:    () => 
            {
                // The effect is created while the lifespan is still relative. Entering at
                // Time.time 10 schedules the effect's stop for 13, sets the leave time to 13 and
                // the gate toggle time to 11.2.
                LockGateEffectCreate();
                _lockEffectLifesSpan += Time.time;
                toggleGateAfter += Time.time;
            },
            onUpdate:   () => 
            {
                if (Time.time >= toggleGateAfter && !_gateToggled)
                {
                    mngr.ToggleNextGate(true);
                    _gateToggled = true;
                }

                if (Time.time >= _lockEffectLifesSpan)
                {
                    sm.SetState(States.Disappearing);
                }
            });

        sm.AddState(States.Appearing,
            onEnter:    () => 
            {
                Portal.AppearFrom();
                MapAudio.Instance.PlayWitchAppear();
            });

        sm.AddState(States.Disappearing, 
            onEnter: () =>
            {
                Portal.DisappearInto();
                MapAudio.Instance.PlayWitchDisappear();
            });

        sm.AddState(States.Disappeared);
        sm.AddState(States.None);

        // Waits in None until StateListener sees the camera in ScrolledUp.
        sm.SetState(States.None); 
    }

    public ActorComponentPortal Portal { get; private set; }

    public void OnAppearedFromPortal()
    {
        sm.SetState(States.Idle);
    }

    public void OnDisappearedIntoPortal()
    {
        sm.SetState(States.Disappeared);
    }

    public override void StateListener(ActorOld role)
    {
        if (role.Type == Role.LockGateMapCamera)
        {
            if (role.IsCurrentState(ActorLockMapGateCamera.States.ScrolledUp))
            {
                sm.SetState(States.Appearing);
            }
        }
    }
}
