/*
 * Each frame, while shouldShow is set, converts the mouse position to world space through the main
 * camera and stores it in the static Get for other code. It also shows the coordinates in a label
 * that follows the cursor, blank while over UI.
 */
using UnityEngine;

public class MouseCoordinates : MonoBehaviour
{
    private RectTransform trans;

    private UnityEngine.UI.Text myText;
    private Camera cam;
    public static Coordinates Get;

    bool shouldShow = true;

    void Start()
    {
        trans = GetComponent<RectTransform>();
        myText = GetComponent<UnityEngine.UI.Text>();
        cam = Camera.main;
    }

    void Update()
    {
        if(shouldShow) {
            Get = new Coordinates(cam.ScreenToWorldPoint(Input.mousePosition));
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                myText.text = string.Empty;
            } else { 
                myText.text = Get.ToString();
            }
            trans.anchoredPosition = Input.mousePosition;
        }
    }
}
