/*
 * Editor-created asset holding the ground and object type tables and the prefabs for selection
 * cells, the pet and the speech bubble.
 */
using UnityEngine;

[CreateAssetMenu]
public class AllPrefabs : ScriptableObject
{
    public GroundTypeData[] groundTypes;
    public ObjectTypeData[] objectTypes;
    public GameObject groundSelectionCellPrefab;
    public GameObject objectSelectionCellPrefab;
    public GameObject miscImgSelectionCellPrefab;
    public GameObject prefabSelectionCellPrefab;
    public PetType pet;
    public GameObject speechBubble;

    /// <summary>
    /// Linear scan; if several entries share a type, the first matching entry wins.
    /// </summary>
    public GroundTypeData Ground(GroundType type) {
        for (int i = 0; i < groundTypes.Length; i++)
        {
            if (groundTypes[i].type == type) {
                return groundTypes[i];
            }
        }
        // Returns null when no entry has this type, so callers must check.
        return null;
    }
    
    public ObjectTypeData Object(SpawnableObjectType type)
    {
        for (int i = 0; i < objectTypes.Length; i++)
        {
            if (objectTypes[i].type == type)
            {
                return objectTypes[i];
            }
        }
        return null;
    }
}
