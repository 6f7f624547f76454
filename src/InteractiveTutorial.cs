/*
 * Limits and tracks digging for a simple tutorial. The inspector list of diggable coordinates is
 * copied into a working list, and a hand marker is spawned at the first entry. Each level change
 * that digs a listed cell removes that cell from the list. When the list is empty, the tutorial
 * object destroys itself, and the hand goes with it because it is parented under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InteractiveTutorial : MonoBehaviour
{
    #region INSPECTOR FIELDS
    public GameObject handPrefab;
    public Coordinates[] diggable;
    #endregion
    #region FIELDS
    private List<Coordinates> diggableList;
    private GameObject handObject;
    private Transform hand;
    private Coordinates fingerLocation;
    #endregion
    #region INITIALIZATION
    private void Start()
    {
        Level.Instance.OnLevelChange.AddListener(LevelChanged);
        diggableList = new List<Coordinates>(diggable);
        // Needs at least one entry in diggable, otherwise indexing throws.
        HandSpawn(diggable[0]);
        GameManager.instance.DidGameStart = true;
    }
    #endregion
    #region METHODS
    internal bool CanDig(Ground g)
    {
        if (diggableList.Contains(g.Location))
        {
            return true;
        }
        return false;
    }

    public void LevelChanged(Ground dugOut, DigInitiator initiator)
    {
        if (CanDig(dugOut))
        {
            CanContinue = true;
            // Remove clears only the first match, so a coordinate listed twice in the inspector
            // needs two digs before it stops counting.
            diggableList.Remove(dugOut.Location);
            if (HasCompletedAllSteps)
            {
                OnAllStepsCompleted();
            }
        }
    }

    internal void HandSpawn(Coordinates c)
    {
        handObject = Instantiate(handPrefab, c.ToPos(), Quaternion.identity, transform);
        hand = handObject.transform;
    }

    internal void HandDestroy()
    {
        Destroy(handObject);
    }

    internal void OnAllStepsCompleted()
    {
        Destroy(gameObject);
    }
    #endregion
    #region PROPERTIES
    internal bool CanContinue { get; private set; }
    internal bool HasCompletedAllSteps => !diggableList.Any();
    #endregion
}
