/*
 * Serializable pairing of a spawnable object type with its prefab.
 */
using UnityEngine;

[System.Serializable]
public struct SpawnableObjectPrefab
{
    public SpawnableObjectType type;
    public GameObject prefab;
}
