/*
 * Shows the assigned popup object when the scene starts.
 */
using UnityEngine;

public class MyBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject _myPopup;

    void Start()
    {
        _myPopup.SetActive(true);
    }
}
