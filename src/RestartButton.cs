/*
 * In level-creation mode, relabels the button "Go Back" and fits the main camera's viewport to a
 * centred 9:16 area. Pressing it returns to the level-creation scene in that mode and otherwise
 * loads the map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RestartButton : MonoBehaviour
{
    private void Start()
    {
        if (LevelCreator.isCreating)
        {
            var text = GetComponentInChildren<Text>();
            text.text = "Go Back";

            float targetaspect = 9.0f / 16.0f;
            float windowaspect = (float)Screen.width / (float)Screen.height;
            float scaleheight = windowaspect / targetaspect;
            Camera camera = Camera.main;
            // Screen narrower than 9:16: for example, 1080x2400 gives scaleheight 0.8, so the
            // viewport height is 0.8 at y 0.1, leaving bands above and below.
            if (scaleheight < 1.0f)
            {
                Rect rect = camera.rect;

                rect.width = 1.0f;
                rect.height = scaleheight;
                rect.x = 0;
                rect.y = (1.0f - scaleheight) / 2.0f;

                camera.rect = rect;
            }
            else
            {
                // Screen wider than 9:16: for example, 1920x1080 gives scaleheight about 3.16, so
                // the width is about 0.32, centred at x about 0.34.
                float scalewidth = 1.0f / scaleheight;

                Rect rect = camera.rect;

                rect.width = scalewidth;
                rect.height = 1.0f;
                rect.x = (1.0f - scalewidth) / 2.0f;
                rect.y = 0;

                camera.rect = rect;
            }
            camera.Render();
        }
    }

    public void Press()
    {
        if (LevelCreator.isCreating)
        {
            SceneManager.LoadScene("Level Creation");
        }
        else
        {
            SceneLoader.Load("Map", true);
        }
    }
}
