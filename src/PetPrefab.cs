/*
 * Asset pairing a pet type with its prefab, logic type, balloon position and collider height.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Pet Prefab", menuName = "IWS/Pet Prefab")]
public class PetPrefab : ScriptableObject
{
    public PetType type;
    public GameObject prefab;
    public PetLogicType logicType;
    public float ballonsPosition;
    public float colliderYSize; 
}
