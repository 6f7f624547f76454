/*
 * Inspector data for a projectile: prefabs, spawn offset and transform values, with scale
 * defaulting to one and rotation defaulting to zero.
 */
using UnityEngine;

public class ProjectilePrefab : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject prefab;
    public GameObject hitEffectPrefab;

    [Header("Transform")]
    public Vector2 leftSpawnPosition;
    public Vector3 scale = Vector3.one;
    public Vector3 rotation = Vector3.zero;
}
