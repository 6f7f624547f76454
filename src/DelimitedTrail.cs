/*
 * Component that only holds two scene-object references, start and end; it has no logic.
 */
using UnityEngine;

public class DelimitedTrail : MonoBehaviour
{
    public GameObject start, end;
}
