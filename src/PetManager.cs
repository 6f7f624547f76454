using System.Linq;
using UnityEngine;

/// <summary>
/// Knows the pet the player has chosen (saved by the pet room) and brings it into the level next to
/// the player.
/// </summary>
public class PetManager : MonoBehaviour
{
    public static PetManager Instance { get; private set; }

    public PetPrefab[] pets;

    /// <summary>
    /// Null when no pet is chosen.
    /// </summary>
    public PetPrefab selectedPet;

    private void Awake()
    {
        Instance = this;

        string usedPet = PlayerPrefs.GetString(PetRoomButton.PP_USED_PET, PetType.None.ToString());
        selectedPet = pets.FirstOrDefault(p => p.type.ToString() == usedPet);
    }

    /// <summary>
    /// Places the pet on the player and hands it the player to follow; each kind then moves to its
    /// own spot beside the player.
    /// </summary>
    public void InitializePet()
    {
        Player player = Player.instance;
        GameObject pet = Instantiate(selectedPet.prefab, player.transform.position, Quaternion.identity);

        switch (selectedPet.logicType)
        {
            case PetLogicType.FlyingBuzzer:
                pet.GetComponent<PetFlyingBuzzer>().character = player;
                break;
            case PetLogicType.FlyingIdler:
                pet.GetComponent<PetFlyingIdler>().character = player;
                break;
            case PetLogicType.Walking:
                WalkingPet walkingPet = pet.GetComponent<WalkingPet>();
                walkingPet.leader = player;
                walkingPet.Initialize(new Model.WalkingPet { location = player.Location });
                break;
        }
    }
}
