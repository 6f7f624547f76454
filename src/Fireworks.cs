/*
 * A fireworks rocket with a fuse laid along a path of grid steps, given as letters in its model.
 * Initialize turns the letters into cell coordinates; Start draws the fuse as a smoothed
 * LineRenderer, builds the state machine in Waiting, records the ground under each fuse cell and
 * listens for level changes. When a ground on the fuse path changes, the fuse is cut back to just
 * before that cell and starts burning; Burning eats the line from its far end toward the rocket
 * and switches to Exploding when one point is left. Picking the rocket up switches to TurnedOff,
 * which stops listening, and Update ticks the machine only after the game has started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Gamelogic.Extensions;
using UnityEngine;
using Random = UnityEngine.Random;

public class Fireworks : PickUpItem
{
    public LineRenderer fuse;
    public GameObject fuseFire;
    public GameObject explosionEffectPrefab;
    /// <summary>
    /// World units of drawn fuse burned per second.
    /// </summary>
    public float fuseBurningSpeed;
    
    /// <summary>
    /// The raw letters are kept because both DrawLine methods read the first letter to choose how
    /// the fuse leaves the rocket.
    /// </summary>
    private string fusePathString;

    /// <summary>
    /// One cell per letter, starting one step away from the rocket; cuts shorten it from the far
    /// end.
    /// </summary>
    private Coordinates[] fusePath;
    /// <summary>
    /// Runs parallel to fusePath, so index i is the ground read at fusePath[i]; LevelChanged
    /// matches grounds by reference.
    /// </summary>
    private List<GroundLocation> grounds;

    /// <summary>
    /// Total length of the drawn line; it shrinks while burning and sets the texture tiling.
    /// </summary>
    private float _fuseLength;
    
    /// <summary>
    /// The texture repeats once per 0.3 units: a fuse 1.5 long gets a scale of 5.
    /// </summary>
    private const float materialTextureScaleMultiplier = .3f;
    /// <summary>
    /// Number of points Curver makes for each smoothed piece.
    /// </summary>
    private const int fuseSmoothness = 10;

    
    private enum States
    {
        Waiting,
        Burning,
        Exploding,
        TurnedOff
    }

    
    /// <summary>
    /// States are added later, in SetUpStates, which Start calls.
    /// </summary>
    private StateMachine<States> stateMachine = new StateMachine<States>();

    public override void Initialize(Model.Object myModel)
    {
        base.Initialize(myModel);
        
        Model.Fireworks fireworks = myModel as Model.Fireworks;
        fusePathString = fireworks.fusePath;
        // For example, location (3,2) with "RU" gives (4,2) and then (4,3).
        fusePath = ParseFusePath(fireworks.location, fireworks.fusePath);
    }

    private void Start()
    {
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = GraphicsSprite;
        // The full draw reads fusePath[0] and fusePath[1], so the path needs at least two letters
        // here.
        DrawLine();
        // Must follow DrawLine, which computes the length that the scale depends on.
        fuse.material.mainTextureScale = new Vector2(FuseLength / materialTextureScaleMultiplier, 1f);
        SetUpStates();
        
        // Subscribe to Level.OnLevelChange event.
        Level.Instance.OnLevelChange.AddListener(LevelChanged);
        MakeGroundArray();
    }


    /// Constructs the list of grounds. Every ground has its location.
    private void MakeGroundArray()
    {
        // Rebuilt from scratch on every cut, so it always matches the current fusePath.
        grounds = new List<GroundLocation>();
        foreach (var c in fusePath)
        {
            var loc = new GroundLocation();
            loc.startingLocation = c;
            loc.g = Level.Ground(c);
            grounds.Add(loc);
        }
    }

    private void LevelChanged(Ground g, DigInitiator initiator)
    {
        for (var i = 0; i < grounds.Count; i++)
        {
            // Only the ground object itself counts; a different object at the same cell does not
            // match.
            if (grounds[i].g != g) continue;

            // Keeps the first i cells; a cut at index 0 leaves an empty path, and DrawLine then
            // draws the short stub toward the cut cell.
            fusePath = fusePath.Take(i).ToArray();
            DrawLine(g.Location);
            // After the rebuild, grounds.Count equals i, so the loop ends right after a match.
            MakeGroundArray();
            // The guard keeps a second cut during burning from setting Burning again and
            // re-running its start actions.
            if (stateMachine.CurrentState != States.Burning)
            {
                stateMachine.CurrentState = States.Burning;
            }
        }
    }

    public override void OnPickUp(Character picker, Vector3 position)
    {
        if (stateMachine.CurrentState != States.TurnedOff)
        {
            stateMachine.CurrentState = States.TurnedOff;
        }
        
        GameAudio.Instance.PlayFireworksDisable();
        base.OnPickUp(picker, transform.position);
    }

    private void Update()
    {
        // Before the game starts, the state machine is not ticked, so a lit fuse does not advance.
        if (GameManager.instance.DidGameStart)
        {
            stateMachine.Update();
        }
    }

    private void SetUpStates()
    {
        // The three lambdas are Burning's start, update and stop actions.
        stateMachine.AddState(States.Burning, 
            () => {

                GameAudio.Instance.PlayLightFuse();
                GameAudio.Instance.PlayFuseBurning();
                    
                fuseFire.SetActive(true);
                // The flame sits on the far end of the line, pulled 0.2 toward the camera so it
                // draws over the fuse.
                fuseFire.transform.position = fuse.GetPosition(fuse.positionCount - 1) + new Vector3(0, 0, -0.2f);
            }, 
            () => {
                // Example: a speed of 2 and a frame of 0.1 s give 0.2; if the last segment is 0.15
                // long, its end point is dropped and the remaining 0.05 is spent on the next
                // segment.
                var movement = fuseBurningSpeed * Time.deltaTime;
                _fuseLength -= movement;
                while (movement > 0)
                {
                    var currentIndex = fuse.positionCount - 1;
                    var current = fuse.GetPosition(currentIndex);
                    // Safe because reaching a single point switches to Exploding and leaves the
                    // loop.
                    var next = fuse.GetPosition(currentIndex - 1);
                    var distance = (next - current).magnitude;
                    current = Vector3.MoveTowards(current, next, movement);

                    // MoveTowards lands exactly on the target when the step is at least the
                    // remaining distance.
                    if (current == next)
                    {
                        fuse.positionCount--;
                        movement -= distance;
                        if (fuse.positionCount == 1)
                        {
                            stateMachine.CurrentState = States.Exploding;
                            break;
                        }
                    } else
                    {
                        fuse.SetPosition(fuse.positionCount - 1, current);
                        break;
                    }

                    // Reached only after a point is removed; once the flame leaves the last
                    // recorded cell, that cell's ground is dropped, so later changes there no
                    // longer match in LevelChanged.
                    if (grounds.Count > 0 && new Coordinates(current) != grounds[grounds.Count - 1].startingLocation)
                    {
                        grounds.RemoveAt(grounds.Count - 1);
                    }
                }

                fuseFire.transform.position = fuse.GetPosition(fuse.positionCount - 1) + new Vector3(0, 0, -0.2f);
                fuse.material.mainTextureScale =
                    new Vector2(FuseLength / materialTextureScaleMultiplier, 1f);
            }, 
            () =>
            {
                // Stopping the particle systems freezes the sparks where they are.
                GameAudio.Instance.StopFuseBurning();
                // freezes sparks
                var effects = GetComponentsInChildren<ParticleSystem>();
                foreach (var effect in effects)
                {
                    effect.Stop();
                }
            });
        
        stateMachine.AddState(States.TurnedOff,
            () =>
            {
                // unsubscribes from event on turning off.
                Level.Instance.OnLevelChange.RemoveListener(LevelChanged);
            });

        stateMachine.AddState(States.Exploding,
            () =>
            {
                
                // In normal play, the explosion is shown, the game is stopped, the camera shakes
                // and the player reacts; while the level creator is active, the player dies with
                // the fireworks death type instead.
                if (!LevelCreator.isCreating)
                {
                    GameObject effect = Instantiate(explosionEffectPrefab, transform);
                    effect.transform.localPosition = Vector3.zero;
                    GetComponentInChildren<SpriteRenderer>().enabled = false;
                    GameManager.instance.DidGameStart = false;
                    GameReferences.Instance.camera.IsShaking = true;
                    Player.instance.FireworksGoOff();
                }
                else
                {
                    Player.instance.OnDeath(DeathType.FireworksRocket);
                }
            });
            
        // Waiting has no actions; it only holds until a cut lights the fuse.
        stateMachine.AddState(States.Waiting);
        stateMachine.CurrentState = States.Waiting;
    }

    private float FuseLength => _fuseLength;

    /// <summary>
    /// Every point gets z = -5, and the line starts 0.4 below the rocket. An up or down first step
    /// goes straight to a curve through the first cell; a left or right first step adds a control
    /// point that sags 0.4 between the rocket and the first midpoint. Any other first letter adds
    /// no opening points.
    /// </summary>
    private void DrawLine()
    {
        var positions = new List<Vector3>();
        var selfPos = transform.position;
        selfPos.z = -5;
        selfPos.y -= .4f;
        var middle = (transform.position + fusePath[0].ToPos()) / 2;
        middle.z = -5;
        var next = fusePath[0].ToPos();
        next.z = -5;
        var afterNext = (next + fusePath[1].ToPos()) / 2;
        afterNext.z = -5;

        switch (fusePathString[0])
        {
            case 'U':
            case 'D':
                positions.Add(selfPos);
                positions.AddRange(Curver.MakeSmoothCurve(new []{middle, next, afterNext}, fuseSmoothness));
                break;
            case 'R':
            case 'L':
                var middle2 = (selfPos + middle) / 2;
                middle2.y -= .4f;
                positions.AddRange(Curver.MakeSmoothCurve(new []{selfPos, middle2, middle, next, afterNext}, fuseSmoothness));
                break;
        }

        // Each later cell except the last is smoothed from the midpoint before it, through the
        // cell, to the midpoint after it; the last cell is added as a plain point.
        for (int i = 1; i < fusePath.Length; i++)
        {
            var current = fusePath[i].ToPos();
            current.z = -5;
            var previous = i == 0 ? transform.position : fusePath[i-1].ToPos();
            
            if (i != fusePath.Length-1)
            {
                var positionsToSmooth = new List<Vector3>();
                
                var middlePrevious = (current + previous) / 2;
                middlePrevious.z = -5;
                
                var middleNext = (current + fusePath[i+1].ToPos()) / 2;
                middleNext.z = -5;
                
                positionsToSmooth.Add(middlePrevious);
                positionsToSmooth.Add(current);
                positionsToSmooth.Add(middleNext);
                
                var smoothed = Curver.MakeSmoothCurve(positionsToSmooth.ToArray(), fuseSmoothness);
                positions.AddRange(smoothed);
            }
            else
            {
                positions.Add(current);
            }
            
        }
        
        var finalArray = positions.ToArray();
        
        /* Fuse total length */
        _fuseLength = 0f;
        // The length is the sum of the distances between consecutive points.
        for (var i = 1; i < finalArray.Length; i++)
        {
            _fuseLength += (finalArray[i] - finalArray[i - 1]).magnitude;
        }
        
        fuse.positionCount = finalArray.Length;
        fuse.SetPositions(finalArray);
        
        // Repeat wrapping lets the scaled texture tile along the whole line.
        fuse.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
    }

    /// <summary>
    /// Redraws the fuse after a cut; next is the cut cell, and the line now ends halfway toward it
    /// instead of at the last remaining cell.
    /// </summary>
    private void DrawLine(Coordinates next)
    {
        // An empty path means the cut was at the first cell, so only the stub from the rocket
        // remains.
        if (fusePath.Length == 0)
        {
            DrawShortLine(next);
            return;
        }
        var positions = new List<Vector3>();
        var selfPos = transform.position;
        selfPos.z = -5;
        selfPos.y -= .4f;
        var middle = (transform.position + fusePath[0].ToPos()) / 2;
        middle.z = -5;
        var nextPos = fusePath[0].ToPos();
        nextPos.z = -5;
        // With one cell left, the opening curve ends halfway toward the cut cell.
        var afterNext = fusePath.Length > 1 ? (nextPos + fusePath[1].ToPos()) / 2 : (nextPos + next.ToPos()) / 2;
        afterNext.z = -5;

        switch (fusePathString[0])
        {
            case 'U':
            case 'D':
                positions.Add(selfPos);
                positions.AddRange(Curver.MakeSmoothCurve(new []{middle, nextPos, afterNext}, fuseSmoothness));
                break;
            case 'R':
            case 'L':
                var middle2 = (selfPos + middle) / 2;
                middle2.y -= .4f;
                positions.AddRange(Curver.MakeSmoothCurve(new []{selfPos, middle2, middle, nextPos, afterNext}, fuseSmoothness));
                break;
        }

        for (int i = 1; i < fusePath.Length; i++)
        {
            var current = fusePath[i].ToPos();
            current.z = -5;
            var previous = i == 0 ? transform.position : fusePath[i-1].ToPos();
            var positionsToSmooth = new Vector3[3];

            var middlePrevious = (current + previous) / 2;
            middlePrevious.z = -5;

            // Unlike the full draw, the last cell is curved too, toward the midpoint with the cut
            // cell.
            var middleNext = i != fusePath.Length - 1 ? (current + fusePath[i + 1].ToPos()) / 2 : (current + next.ToPos()) / 2;
            middleNext.z = -5;

            positionsToSmooth[0] = middlePrevious;
            positionsToSmooth[1] = current;
            positionsToSmooth[2] = middleNext;

            var smoothed = Curver.MakeSmoothCurve(positionsToSmooth, fuseSmoothness);
            positions.AddRange(smoothed);

        }

        var finalArray = positions.ToArray();

        /* Fuse total length */
        _fuseLength = 0f;
        for (var i = 1; i < finalArray.Length; i++)
        {
            _fuseLength += (finalArray[i] - finalArray[i - 1]).magnitude;
        }

        fuse.positionCount = finalArray.Length;
        fuse.SetPositions(finalArray);
    }

    /// <summary>
    /// Draws from the rocket to the midpoint with the given cell: straight when the rocket sits in
    /// the same grid column, otherwise along the sagging curve.
    /// </summary>
    private void DrawShortLine(Coordinates toWhere)
    {
        var positions = new List<Vector3>();
        var selfPos = transform.position;
        selfPos.z = -5;
        selfPos.y -= .4f;
        var middle = (transform.position + toWhere.ToPos()) / 2;
        middle.z = -5;
        var next = toWhere.ToPos();
        next.z = -5;

        if (new Coordinates(transform.position).x == toWhere.x)
        {
            positions.AddRange(new[] {selfPos, middle});
        }
        else
        {
            var middle2 = (selfPos + middle) / 2;
            middle2.y -= .4f;
            positions.AddRange(Curver.MakeSmoothCurve(new[] {selfPos, middle2, middle}, fuseSmoothness));
            
        }

        var finalArray = positions.ToArray();

        /* Fuse total length */
        _fuseLength = 0f;
        for (var i = 1; i < finalArray.Length; i++)
        {
            _fuseLength += (finalArray[i] - finalArray[i - 1]).magnitude;
        }

        fuse.positionCount = finalArray.Length;
        fuse.SetPositions(finalArray);
    }

    /// <summary>
    /// Turns target cells back into letters: for each target, horizontal steps come first, then
    /// vertical ones. Start (0,0) with targets (2,1) gives "RRU".
    /// </summary>
    public static string CreateFusePath(Coordinates startingLocation, Coordinates[] rest)
    {
        var current = startingLocation;
        var s = new StringBuilder();
        foreach (var floc in rest)
        {
            while (floc.x > current.x)
            {
                s.Append("R");
                current.x++;
            }
            while (floc.x < current.x)
            {
                s.Append("L");
                current.x--;
            }
            while (floc.y > current.y)
            {
                s.Append("U");
                current.y++;
            }
            while (floc.y < current.y)
            {
                s.Append("D");
                current.y--;
            }
        }
        return s.ToString();
    }

    /// <summary>
    /// Each letter moves one cell from the previous one; an empty string gives an empty array.
    /// </summary>
    public static Coordinates[] ParseFusePath(Coordinates startingLocation, string fusePath)
    {
        var rv = new Coordinates[fusePath.Length];
        var current = startingLocation;
        for (int i = 0; i < fusePath.Length; i++)
        {
            switch (fusePath[i])
            {
                case 'L':
                    rv[i] = current - new Coordinates(1, 0);
                    break;
                case 'R':
                    rv[i] = current + new Coordinates(1, 0);
                    break;
                case 'U':
                    rv[i] = current + new Coordinates(0, 1); 
                    break;
                case 'D':
                    rv[i] = current - new Coordinates(0, 1); 
                    break;
                // Any letter other than L, R, U or D is rejected.
                default:
                    throw new ArgumentException();
            }

            current = rv[i];
        }

        return rv;
    }

    /// <summary>
    /// Pairs the ground found at a cell with the cell where it was read.
    /// </summary>
    private class GroundLocation
    {
        public Ground g;
        public Coordinates startingLocation;
    }
}
