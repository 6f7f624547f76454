using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows what a pathfinder plans: a marker on every step of the last path drawn and one on the last
/// target, using the debug graphics of its settings. Without those graphics nothing is shown.
/// </summary>
public class PathfinderDebug : MonoBehaviour
{
    public PathfinderCharacterComponent pathfinder;

    /// <summary>
    /// The state the pathfinder was last seen in.
    /// </summary>
    internal PathfinderCharacterComponent.States debugPrevState;

    private List<GameObject> pathMarkers = new List<GameObject>();
    private GameObject targetMarker;

    public void DrawPath(List<Coordinates> path)
    {
        foreach (GameObject marker in pathMarkers)
        {
            Destroy(marker);
        }
        pathMarkers.Clear();

        if (pathfinder.settings.debugPathStepGraphics == null)
            return;

        foreach (Coordinates step in path)
        {
            pathMarkers.Add(Instantiate(pathfinder.settings.debugPathStepGraphics, step.ToPos(), Quaternion.identity));
        }
    }

    public void DrawTargetLocation(Coordinates target)
    {
        if (targetMarker != null)
        {
            Destroy(targetMarker);
        }

        if (pathfinder.settings.debugPathTargetFindGraphics == null)
            return;

        targetMarker = Instantiate(pathfinder.settings.debugPathTargetFindGraphics, target.ToPos(), Quaternion.identity);
    }
}
