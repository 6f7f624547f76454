using UnityEngine;

/// <summary>
/// Scene objects of the mansion that other scripts reach through Instance.
/// </summary>
public class MansionReferences : MonoBehaviour
{
    public static MansionReferences Instance { get; private set; }

    [Header("Animators")]
    public Animator uiAnimator;
    public Animator goldBarsAnimator;

    [Header("Pet Room")]
    public SwipeManager petRoomSwipeManager;
    public GameObject petPopup;

    [Header("Objects")]
    public GameObject credits;

    /// <summary>
    /// The pet the player takes along, as the pet room's toggles last chose it.
    /// </summary>
    public ObservedValue<PetType> currentlyUsedPet = new ObservedValue<PetType>(PetType.None);

    private void Awake()
    {
        Instance = this;
    }
}
