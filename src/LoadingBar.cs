/*
 * Averages the Progress of all registered components each frame and eases the bar's fill toward
 * that average, flagging IsAnimationFinished once the shown value reaches it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    public Image barImage;

    private float animatedProgressValue;
    private List<IProgressComponent> components = new List<IProgressComponent>();

    public void AddComponent(IProgressComponent c)
    {
        components.Add(c);
    }

    public bool IsAnimationFinished { get; private set; }

    void Update()
    {
        float progress = 0f;
        components.ForEach(x => progress += x.Progress);
        progress /= components.Count;

        // The step is capped at deltaTime, so a jump from 0 to 1 takes about one second.
        animatedProgressValue = Mathf.MoveTowards(animatedProgressValue, progress, Time.deltaTime);
        barImage.fillAmount = animatedProgressValue;
        IsAnimationFinished = animatedProgressValue == progress;
    }

    public interface IProgressComponent
    {
        float Progress { get; }
    }
}
