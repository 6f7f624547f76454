/*
 * Animates a hint marker along the cells of the current hint set. Assigning Bunch rebuilds the
 * list of waypoints. A multi-cell hint puts the animator in swipe mode and loops the marker from
 * the first waypoint to the last. A single-cell hint just parks the marker on that cell. Particles
 * and movement use unscaled time, so the hint keeps animating while the game is paused at time
 * scale 0.
 */
using System.Collections.Generic;
using System.Linq;
using static Model.Level;
using static Strings;
using UnityEngine;
using UnityEngine.Events;

public class HintIndicatorHandler : MonoBehaviour
{
    private List<TimedHints> _bunch;

    private ParticleSystem _particles;
    private TrailRenderer _trailRenderer;
    private Animator _animator;
    private Vector3 _yOffset;

    private bool _onPlayer;
    private float _coroutineStep = .1f;

    internal ObservedValue<bool> OnSwipe { get; set; }
    internal Vector2 TargetPosition { get; set; }

    private readonly UnityEvent BunchChanged = new UnityEvent();
    private List<Vector2> _targets = new List<Vector2>();

    internal List<TimedHints> Bunch
    {
        get { return _bunch; }
        set
        {
            _bunch = value;
            BunchChanged.Invoke();
        }
    }


    private void Awake()
    {
        OnSwipe = new ObservedValue<bool>(false);
        // Any change to OnSwipe is pushed to the animator's OnSwipe parameter.
        OnSwipe.OnValueChange += Position;

        BunchChanged.AddListener(SetTargets);

        _particles = GetComponent<ParticleSystem>();
        _animator = GetComponent<Animator>();
        _trailRenderer = GetComponent<TrailRenderer>();
        _yOffset = new Vector2(0, .5f);
    }

    private void OnEnable()
    {
        Position();
    }

    private void Start()
    {
        _trailRenderer.sortingLayerName = "UI";
        _trailRenderer.sortingOrder = 100;
    }

    private void Update()
    {
        // Advances the particles manually by unscaled time because Time.timeScale is 0 while the
        // game is paused.
        _particles.Simulate(Time.unscaledDeltaTime, true, false);
    }

    private void LateUpdate()
    {
        if(_targets.Count == 0) return;

        // Eases toward the target at a rate of 10 times unscaled delta per frame; the next
        // waypoint is chosen only once the marker is approximately there.
        transform.position = Vector2.Lerp(transform.position, TargetPosition, Time.unscaledDeltaTime * 10);

        if (transform.position.IsApproximatelyEqual(TargetPosition))
        {
            if (TargetPosition.Equals(_targets[_targets.Count-1]))
            {
                // After the last waypoint the marker jumps back to the first one. Clearing the
                // trail stops it from drawing a line across the jump.
                transform.position = _targets[0];
                TargetPosition = _targets[0];
                _trailRenderer.Clear();
            }
            else
            {
                TargetPosition = _targets[_targets.IndexOf(TargetPosition) + 1];
            }
        }
    }

    private void SetTargets()
    {
        _trailRenderer.Clear();
        _targets.Clear();

        if (Bunch.Count > 1)
        {
            _targets.Add(Bunch[0].Coordinates.ToPos());
            // Skips middle cells whose two neighbours share an x or a y, keeping only the corners.
            // For (0,0),(1,0),(2,0),(2,1): (1,0) is skipped because its neighbours share y=0, and
            // (2,0) is kept, giving (0,0),(2,0),(2,1).
            for (int i = 1; i < Bunch.Count-1; i++)
            {
                if(Bunch[i-1].Coordinates.x == Bunch[i+1].Coordinates.x) continue;
                if(Bunch[i-1].Coordinates.y == Bunch[i+1].Coordinates.y) continue;
                _targets.Add(Bunch[i].Coordinates.ToPos());
            }
            _targets.Add(Bunch[Bunch.Count-1].Coordinates.ToPos());

            transform.position = _targets[0];
            TargetPosition = _targets[0];
            OnSwipe.Value = true;
        }
        else if (Bunch.Count > 0)
        {
            _targets = Bunch.Select(h => (Vector2)h.Coordinates.ToPos()).ToList();
            transform.position = _targets[0];
            TargetPosition = _targets[0];
            OnSwipe.Value = false;
        }
    }

    private void Position()
    {
        _animator.SetBool(AnimatorParameters.OnSwipe, OnSwipe.Value);
    }

    public void Disappear()
    {
        _animator.SetTrigger(AnimatorParameters.Disappear);
    }
}
