/*
 * Places a decorative prefab over a group of ground tiles and links each tile back to it. In
 * follow mode it copies the bottom tile's position every frame. DestroyAllGround digs out every
 * tile in the group that is still in place, as if the player did it, then removes the graphic.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialGroundGraphics : MonoBehaviour
{
    internal Transform groundToFollow;

    public List<Ground> Grounds { get; private set; }

    public void Initialize(GameObject prefab, Ground bottom, List<Ground> rest, bool follow)
    {
        GameObject spec_gr = Instantiate(prefab, transform);
        spec_gr.transform.localPosition = Vector3.zero;
        transform.position = bottom.transform.position;
        if (follow)
        {
            groundToFollow = bottom.transform;
        }
        else
        {
            // Disabling the component stops Update, which would otherwise read a null
            // groundToFollow.
            enabled = false;
        }

        Grounds = new List<Ground>();
        Grounds.AddRange(rest);
        Grounds.Add(bottom);

        foreach (var ground in Grounds)
        {
            ground.SpecialImageSet(this);
        }
    }

    public void DestroyAllGround()
    {
        foreach (var ground in Grounds)
        {
            if (!ground.HasBeenDugOut)
            {
                Level.DigOut(ground, DigInitiator.Player);
            }
        }

        Destroy(gameObject);
    }

    void Update()
    {
        transform.position = groundToFollow.position;
    }
}
