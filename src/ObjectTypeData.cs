/*
 * Serializable pairing of a spawnable object type with its prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectTypeData
{
    public SpawnableObjectType type;
    public GameObject prefab;
}
