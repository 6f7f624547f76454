using UnityEngine;

/// <summary>
/// Holds the Game scene's shared objects for the scripts that need them.
/// </summary>
public class GameReferences : MonoBehaviour
{
    public static GameReferences Instance { get; private set; }

    public GameCamera camera;

    [Header("UI")]
    public Animator uiAnimator;
    public Animator HintsAnimator;
    public GameObject loading;
    public GameObject noInternet;
    public GameObject boostShop;
    public GameObject credits;
    public GameObject fadeEffect;

    [Header("Effects")]
    public GameObject deathCloudEffect;
    public GameObject groundEndFallEffect;

    private void Awake()
    {
        Instance = this;
    }
}
