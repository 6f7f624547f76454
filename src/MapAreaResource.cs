/*
 * Asset type that holds one prefab reference for a map area.
 */
using UnityEngine;

public class MapAreaResource: ScriptableObject {
    public GameObject prefab;
}
