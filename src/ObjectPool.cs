using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of one prefab. An instance is free again once it has deactivated itself, and
/// the pool grows when every instance is in use.
/// </summary>
public class ObjectPool
{
    private readonly GameObject _prefab;
    private readonly Transform _parent;
    private readonly List<GameObject> _instances = new List<GameObject>();

    /// <summary>
    /// The instances live under a new scene object with the given name, so they go with the scene.
    /// </summary>
    public ObjectPool(string name, GameObject prefab, int initialSize)
    {
        _prefab = prefab;
        _parent = new GameObject(name).transform;

        for (int i = 0; i < initialSize; i++)
        {
            CreateInstance().SetActive(false);
        }
    }

    /// <summary>
    /// Returns a free instance, activated at the given position.
    /// </summary>
    public GameObject GetInstance(Vector3 position)
    {
        GameObject instance = _instances.Find(i => i != null && !i.activeSelf) ?? CreateInstance();

        instance.transform.position = position;
        instance.SetActive(true);
        return instance;
    }

    private GameObject CreateInstance()
    {
        GameObject instance = Object.Instantiate(_prefab, _parent);
        _instances.Add(instance);
        return instance;
    }
}
