/*
 * Plays the balloon departure at a zone exit: optional dialogue, the balloon rising out of view,
 * then a fade to black. Setup records a fly-off point 6 units above the start and stops the map
 * character's random-interval animation. Go starts in StartDialogue when the manager has dialogue,
 * otherwise it goes straight to FlyOff. A dialogue that was hidden is shown again during the rise,
 * and the balloon waits for it to finish before FadeOut. Leaving FadeOut sets
 * settings.HasFinished.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ActorMapZoneExitBalloon : ActorOld
{
    private CutsceneMapZoneExitBalloon mngr;
    private CutsceneMapZoneExitBalloon.Settings settings;
    private States states;

    private UnityEngine.UI.Image fadeOut;
    /// <summary>
    /// Rise height in units. It also places the height at which hidden dialogue is shown again.
    /// </summary>
    float distance = 6f;
    private Vector2 flyOffTarget;

    private Transform mapCharacter;
    
    public class States : ActorOld.State
    {
        public static readonly int
            None = 0,
            StartDialogue = 1,
            FlyOff = 2,
            WaitDialogueEnd = 3,
            FadeOut = 4;

        public States(ActorOld.Role role) : base(role) { }
    }

    public override ActorOld.Role Type { get { return ActorOld.Role.MapZoneExitBalloon; } }

    public override int GetStateID(int stateId)
    {
        return states.GetStateID(stateId);
    }

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneMapZoneExitBalloon;
        settings = mngr.Active as CutsceneMapZoneExitBalloon.Settings;
        states = new States(Type);

        sm = new ActorStateMachine(this);
        base.Setup();

        var p = (Vector2)transform.position;
        flyOffTarget = new Vector2(p.x, p.y + distance);
        mapCharacter = MapAnimator.instance.mapCharacter;
        
        mapCharacter.GetComponentInChildren<RandomIntervalAnimation>().Stop();
    }

    protected override void SetupStateMachine()
    {
        sm.AddState(States.StartDialogue,
            onEnter:    () => 
            {
                mngr.Dialogue.StartDialogue();
            },
            onUpdate:   () => 
            {
                // A hidden dialogue is the signal to start flying; FlyOff shows it again partway
                // up.
                if (mngr.Dialogue.IsHidden)
                {
                    sm.SetState(States.FlyOff);
                }
            },
            onLeave:    () => {});

        sm.AddState(States.WaitDialogueEnd,
            onEnter:    () => {},
            onUpdate:   () => 
            {
                if (mngr.Dialogue.HasFinished)
                {
                    sm.SetState(States.FadeOut);
                }
            },
            onLeave:    () => {});

        float delay = 1.5f;
        sm.AddState(States.FlyOff,
            onEnter:    () =>
            {
                // Hides the map character, gives the first child image under the Animator the
                // second child's sprite, and sets a 1.5 s wait before the rise.
                MapAnimator.instance.mapCharacter.gameObject.SetActive(false);

                var spawnedRoots = GetComponentInChildren<Animator>().transform;
                var breathingParts = spawnedRoots.GetChild(0).GetComponent<UnityEngine.UI.Image>();
                var spineRoot = spawnedRoots.GetChild(1).GetComponent<UnityEngine.UI.Image>();
                breathingParts.sprite = spineRoot.sprite;
                
                delay += Time.time;
            },
            onUpdate:   () =>
            {
                if (Time.time < delay) return;

                // Next height at 3 units/s. It is checked before the move is applied, so the
                // balloon never goes past the target.
                var posY = transform.position.y + 3f * Time.deltaTime;

                // The threshold is the target minus 80% of the distance, which is 1.2 units above
                // the start. At 3 units/s that is reached 0.4 s into the rise, while the full 6
                // units take 2 s.
                if (posY > (flyOffTarget.y - (distance * .8f)) && !mngr.Dialogue.HasFinished && mngr.Dialogue.IsHidden)
                {
                    mngr.Dialogue.Unhide();
                }

                if (posY > flyOffTarget.y)
                {
                    if (!mngr.Dialogue.HasFinished)
                    {
                        sm.SetState(States.WaitDialogueEnd);
                    }
                    else
                    {
                        sm.SetState(States.FadeOut);
                    }
                }
                else
                {
                    transform.position = new Vector2(transform.position.x, posY);
                }
            },
            onLeave:    () => {});

        sm.AddState(States.FadeOut, 
            onEnter:    () =>
            {
                fadeOut = mngr.matchWidthCanvas.AddComponent<UnityEngine.UI.Image>();
                fadeOut.color = new Color(0f, 0f, 0f, 0f);
            },
            onUpdate:   () =>
            {
                var _color = fadeOut.color;
                var alpha = _color.a;
                // Alpha grows by elapsed seconds, so the fade takes about 1 s. It is clamped to 1
                // before the switch to None, and leaving FadeOut finishes the cutscene.
                alpha += Time.deltaTime;

                if (alpha >= 1f)
                {
                    fadeOut.color = new Color(0f, 0f, 0f, 1f);
                    sm.SetState(States.None);
                }
                else
                {
                    _color.a = alpha;
                    fadeOut.color = _color;
                }
            },
            onLeave:    () =>
            {
                settings.HasFinished = true;
            }); 

        sm.AddState(States.None);
        sm.SetState(States.None);
    }

    public override void Go()
    {
        if (mngr.HasDialogue)
        {
            sm.SetState(States.StartDialogue);
        }
        else
        {
            sm.SetState(States.FlyOff);
        }

        base.Go();
    }

    public override void StateListener(ActorOld role) {}
}
