using UnityEngine;

/// <summary>
/// Scene objects of the menu that other scripts reach through Instance.
/// </summary>
public class MenuReferences : MonoBehaviour
{
    public static MenuReferences Instance { get; private set; }

    public GameObject loading;
    public GameObject noInternet;
    public GameObject credits;
    public GameObject logOut;

    private void Awake()
    {
        Instance = this;
    }
}
