/*
 * Builds an ordered walk through one map area: an optional entrance or gate, then the level
 * buttons, then an optional exit. It also tracks which step a follower stands on. Next moves the
 * index, and at the area's last level button it hands the follower over to the next area's route
 * and makes that area active. Target and ShouldMove use peeking calls to decide whether the
 * follower may move, while non-peeking calls advance and turn the follower's sprite toward the
 * move. A step of type None stands for "nothing further".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapRoute
{
    public class Step
    {
        public enum Type
        {
            None = 0,
            Button = 1,
            AreaGate = 2,
            ZoneEntrance = 3,
            ZoneExit = 4
        }

        public Type type;
        public Transform transform;
    }
    
    /// <summary>
    /// route holds the steps in walking order; index is the position of Current within route and
    /// starts at 0.
    /// </summary>
    List<Step> route;
    int index;
    internal Transform follower;
    Orientation _orientation;

    public MapRoute(MapArea mapArea)
    {
        route = new List<Step>();
        Construct(mapArea);
    }

	public void Construct(MapArea mapArea)
    {
        Transform[] buttons = mapArea.buttons.Select(b => b.transform).ToArray();

        // A zone entrance takes priority; an area gate is added only when there is no entrance, so
        // at most one leading step exists.
        if (mapArea.zoneEntrance != null)
        {
            Add(Step.Type.ZoneEntrance, mapArea.zoneEntrance.hotspots.hotspot);
        }
        else if (mapArea.areaGate != null)
        {
            Add(Step.Type.AreaGate, mapArea.areaGate.hotspots.hotspot);
        }

        foreach (var button in buttons)
        {
            Add(Step.Type.Button, button);   
        }

        if (mapArea.zoneExit != null)
        {
            Add(Step.Type.ZoneExit, mapArea.zoneExit.hotspots.hotspot);
        }
    }

    /// <summary>
    /// On a repeat visit the index jumps to the button whose level equals the zone's selected
    /// level; First throws if no such button is in the route. On a first visit the index stays at
    /// the first step.
    /// </summary>
    public void Initialize()
    {
        if (!Zone.Active.FirstTimeEntering)
        {
            Step stepToStartFrom = route.First(s => s.transform == MapArea.Active.buttons.First(b => b.level == Zone.Active.SelectedLevel).transform);
            index = route.IndexOf(stepToStartFrom);
        }
    }

    public void Add(Step.Type type, Transform step)
    {
        route.Add(new Step { type = type, transform = step });
    }

    /// <summary>
    /// Returns None for a transform that is not in this route.
    /// </summary>
    public Step.Type TypeFromTransform(Transform stepTransform)
    {
        Step step = route.FirstOrDefault(s => s.transform == stepTransform);
        return step != null ? step.type : Step.Type.None;
    }

    public Transform[] TransformsFromType(Step.Type stepType)
    {
        return route.Where(s => s.type == stepType).Select(s => s.transform).ToArray();
    }

    public MapLevelButton CurrentButton { get { return Current.type == Step.Type.Button ? Current.transform.GetComponent<MapLevelButton>() : null; } }

    /// <summary>
    /// Steps that are not buttons report level 0.
    /// </summary>
    public int CurrentLevel
    {
        get
        {
            MapLevelButton button = CurrentButton;
            return button != null ? button.level : 0;
        }
    }

    /// <summary>
    /// Places the follower on the current step and faces it toward the next one; with no next step
    /// it faces toward the world origin.
    /// </summary>
    public void SetFollower(Transform follower)
    {
        this.follower = follower;
        this.follower.position = Current.transform.position;

        Step next = Next(true);
        LookAt(this.follower.position, next.type != Step.Type.None ? next.transform.position : Vector3.zero);
    }

	/// <summary>
	/// Returns the next step's transform, or null when there is none. Between two buttons the move
	/// is blocked when the next button is not interactable or not exactly one level higher. A
	/// blocked non-peek call then returns null, while a blocked peek call returns null only when
	/// conditioned. A non-peek call advances the route and turns the follower. Example: on button 4
	/// with button 6 next, Target() returns null and the index stays.
	/// </summary>
	public Transform Target(bool peek = false, bool conditioned = false)
    {
		Step next = Next(true);
		Transform current = Current.transform;
		Transform target = null;
		if (next.type != Step.Type.None)
		{
			if (Current.type == Step.Type.Button)
			{
				MapLevelButton cButton = Current.transform.GetComponent<MapLevelButton>();
				if (next.type == Step.Type.Button)
				{
					MapLevelButton nButton = next.transform.GetComponent<MapLevelButton>();
					if (!nButton.IsInteractable || nButton.level != cButton.level + 1)
					{
						if (!peek || conditioned) return null;
					}
				}
			}

            target = peek ? next.transform : Next().transform;
            if (!peek) LookAt(current.position, next.transform.position);
		}

		return target;
    }

    /// <summary>
    /// Crossing areas happens only from the last step, when it is the active area's last level
    /// button and another area follows in the scene. A non-peek crossing changes MapArea.Active and
    /// passes the follower on, while this route's index stays put. Any other end of route yields a
    /// new Step, whose type is None and transform null.
    /// </summary>
    public Step Next(bool peek = false)
    {
        if (index == route.Count - 1)
        {
            if (IsOnButton)
            {
                MapLevelButton current = CurrentButton;
                if (current != null && MapArea.Active.LastLevelButton == current)
                {
                    MapArea scene = MapArea.NextInScene;
                    if (scene != null)
                    {
                        if (peek)
                        {
                            return scene.Route.First;
                        }
                        else 
                        {
                            MapArea.Active = scene;
                            MapArea.Active.Route.follower = follower;
                            return MapArea.Active.Route.First;
                        }
                    }
                }
            }
        }
        else if (index < route.Count - 1)
        {
            return peek ? route[index + 1] : route[++index];
        }

        return new Step();
    }

    /// <summary>
    /// Facing is shown by the sign of the animator's x scale, positive for left and negative for
    /// right. It changes only when the direction changes; equal x positions keep the current
    /// facing.
    /// </summary>
    public void LookAt(Vector3 source, Vector3 target)
    {
        Animator animator = follower.GetComponentInChildren<Animator>();
        Vector3 animatorScale = animator.transform.localScale;

        if (target.x < source.x && _orientation != Orientation.Left)
        {
            animatorScale.x = Mathf.Abs(animatorScale.x);
            _orientation = Orientation.Left;
        }
        else if (target.x > source.x && _orientation != Orientation.Right)
        {
            animatorScale.x = -Mathf.Abs(animatorScale.x);
            _orientation = Orientation.Right;
        }

        animator.transform.localScale = animatorScale;
    }

    /// <summary>
    /// A blocked or missing target stops movement. A gate step also needs an active gate whose area
    /// is not the world end. A zone exit needs an active gate and the zone's last level passed.
    /// </summary>
    public bool ShouldMove
    {
        get
        {
            Step next = Next(true);
            Transform target = Target(true, true);

            bool shouldMove = target != null;
            if (shouldMove)
            {
                if (next.type == Step.Type.AreaGate)
                {
                    shouldMove = Gate.Active != null && !Gate.Active.Area.IsWorldEnd();
                }
                else if (next.type == Step.Type.ZoneExit)
                {
                    shouldMove = Gate.Active != null && next.type == Step.Type.ZoneExit && Zone.Active.HasBeenPassed;
                }
            }

            return shouldMove;
        }
    }

    public Step First { get { return route[0]; } }
    public Step Current { get { return route[index]; } }

    public bool IsOnButton { get { return Current.type == Step.Type.Button; } }
    public bool IsOnLevel(int level) { return CurrentLevel == level; }
    public bool IsOnAreaGate { get { return Current.type == Step.Type.AreaGate; } }
    public bool IsOnZoneEntrance { get { return Current.type == Step.Type.ZoneEntrance; } }
    public bool IsOnZoneExit { get { return Current.type == Step.Type.ZoneExit; } }

    public bool IsOnFirstLevel { get { return Current.transform == MapArea.Active.FirstLevelButton.transform; } }
    public bool IsOnLastLevel { get { return Current.transform == MapArea.Active.LastLevelButton.transform; } }
}
