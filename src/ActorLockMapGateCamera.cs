/*
 * Moves the map camera up to a target height and back for the lock-gate cutscene. Setup computes
 * both end positions once from this actor's transform. Go starts the upward scroll, which then
 * waits. A villain actor reaching Disappeared starts the return leg, and leaving that leg marks
 * the cutscene settings finished.
 */
using UnityEngine;

public class ActorLockMapGateCamera : ActorOld
{
    public class States : State
    {
        #region IDs
        public static readonly int None = 0;
        public static readonly int ScrollUp = 1;
        public static readonly int ScrolledUp = 2;
        public static readonly int Return = 3;
        public static readonly int Returned = 4;
        #endregion

        public States(Role role) : base(role) { }
    }

    public override Role Type { get { return Role.LockGateMapCamera; } }
    public override int GetStateID(int stateId) { return states.GetStateID(stateId); }

    private CutsceneMapLockGate mngr;
    private CutsceneMapLockGate.Settings settings;
    private States states;

    Vector3 startCameraPos;
    Vector3 targetCameraPos;

    public override void Setup(CutsceneOld scenario)
    {
        mngr = scenario as CutsceneMapLockGate;
        settings = mngr.Active as CutsceneMapLockGate.Settings;
        states = new States(Type);
        sm = new ActorStateMachine(this);
        base.Setup(null);
        startCameraPos = transform.position;
        // Takes the larger of the configured target and the camera's maximum Y, so the scroll
        // never stops below that limit; CameraTargetY 5 with a maximum of 8 gives 8.
        float targetY = (settings.CameraTargetY)<(MapCamera.Instance.GetMaxY(Area.Type.None))?(MapCamera.Instance.GetMaxY(Area.Type.None)):(settings.CameraTargetY);
        // Subtracting the orthographic half-height sets the camera centre so that the top edge of
        // the view lands on targetY; targetY 8 with size 3 puts the centre at 5.
        targetCameraPos = new Vector3(
            transform.position.x,
            (targetY)-MapCamera.Instance.Cam.orthographicSize,
            transform.position.z);
    }

    protected override void SetupStateMachine()
    {
        float delayStart = 1f;
        sm.AddState(States.ScrollUp, () =>
        {
            // Turns the 1-second delay into an absolute time on entry.
            delayStart += Time.time;
        }, () =>
        {
            // The delay holds only on level 0; on other levels the scroll starts on the first
            // tick.
            if (Time.time < delayStart && mngr.Active.level == 0) return;
            
            var currCam = MapCamera.Instance.transform.position;
            // MoveTowards moves at most cameraScrollSpeed per tick, not scaled by frame time, and
            // the state ends only once the y values approximately match.
            if (!Mathf.Approximately(currCam.y, targetCameraPos.y))
            {
                MapCamera.Instance.transform.position =
                    Vector3.MoveTowards(currCam, targetCameraPos, mngr.cameraScrollSpeed);
            }
            else
            {
                sm.SetState(States.ScrolledUp);
            }
        }, () =>
        {
            transform.position = targetCameraPos;
        });

        sm.AddState(States.ScrolledUp);
        
        sm.AddState(States.Return, () =>
        {
            
        }, () =>
        {
            var currCam = MapCamera.Instance.transform.position;
            if (!Mathf.Approximately(currCam.y, startCameraPos.y))
            {
                MapCamera.Instance.transform.position =
                    Vector3.MoveTowards(currCam, startCameraPos, mngr.cameraScrollSpeed);
            }
            else
            {
                sm.SetState(States.Returned);
            }
        }, () =>
        {
            transform.position = startCameraPos;
            // The finished flag is set on leaving Return, after the camera has arrived back.
            settings.HasFinished = true;
        });

        sm.AddState(States.Returned);

        sm.AddState(States.None);
        sm.SetState(States.None);
    }

    public override void Go()
    {
        sm.SetState(States.ScrollUp);
        base.Go();
    }

    public override void StateListener(ActorOld role)
    {
        // Only the villain actor reaching Disappeared starts the return leg; other notifications
        // are ignored.
        if(role.Type == Role.LockGateMapVillain && role.IsCurrentState(ActorLockMapGateVillain.States.Disappeared))
        {
            sm.SetState(States.Return);
        }
    }
}
