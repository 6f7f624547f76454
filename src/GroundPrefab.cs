/*
 * Serializable pairing of a ground type with the prefab that spawns it.
 */
using UnityEngine;

[System.Serializable]
public struct GroundPrefab
{
    public GroundType type;
    public GameObject prefab;
}
