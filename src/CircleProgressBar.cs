using UnityEngine;
using UnityEngine.UI;

public class CircleProgressBar : MonoBehaviour
{
    public Image progressBar;
    public float maxTime = 5.0f;
    float doneTime = 0;

    public float size = 1;
    public bool shouldTick = true;

    void Awake()
    {
        transform.localScale = new Vector3(size, size, size);
    }

    void Update()
    {
        // Turning this off freezes the ring at its current fill.
        if (!shouldTick)
            return;

        if (progressBar.fillAmount > 0)
        {
            // Fill drains from 1 to 0 over maxTime, e.g. 2.5 of 5 seconds gives 0.5; it stops
            // updating once it reaches zero.
            progressBar.fillAmount = (1 - (doneTime / maxTime));
            // Advances by the frame's elapsed time, so drain speed is independent of frame
            // rate.
            doneTime += Time.deltaTime;
        }
    }
}
