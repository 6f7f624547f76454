using UnityEngine;

/// <summary>
/// Lets an animator state behaviour reach an object: obj is set in the prefab, objInstance to an
/// object made at run time.
/// </summary>
public class GameObjectReference : MonoBehaviour
{
    public GameObject obj;
    public GameObject objInstance;
}
