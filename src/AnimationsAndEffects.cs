using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Screen fades with a full-screen image: fading in clears it to show the scene, fading out covers
/// the scene with it.
/// </summary>
public class AnimationsAndEffects
{
    public enum FadeDirection { In, Out }

    private const float FADE_TIME = 0.5f;

    /// <summary>
    /// Raised when a fade out has covered the screen.
    /// </summary>
    public UnityEvent FadeComplete = new UnityEvent();

    /// <summary>
    /// Raised when a fade in has cleared the screen.
    /// </summary>
    public UnityEvent FadeInComplete = new UnityEvent();

    /// <summary>
    /// Runs on unscaled time, so a stopped game still fades. The image is hidden once clear.
    /// </summary>
    public IEnumerator Fade(Image image, FadeDirection direction)
    {
        float from = direction == FadeDirection.In ? 1f : 0f;
        float to = 1f - from;
        Color color = image.color;

        image.gameObject.SetActive(true);
        for (float t = 0; t < FADE_TIME; t += Time.unscaledDeltaTime)
        {
            color.a = Mathf.Lerp(from, to, t / FADE_TIME);
            image.color = color;
            yield return null;
        }
        color.a = to;
        image.color = color;

        if (direction == FadeDirection.In)
        {
            image.gameObject.SetActive(false);
            FadeInComplete.Invoke();
        }
        else
        {
            FadeComplete.Invoke();
        }
    }
}
