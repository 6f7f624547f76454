/*
 * Serializable pairing of a ground type with its prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class GroundTypeData
{
    public GroundType type;
    public GameObject prefab;
}
