/*
 * Keeps three on-screen counters in step with the GoldBars, Hints and TimeStop totals. Start
 * writes each current value, then subscribes: every change rewrites the matching text, and an
 * increase also fires the matching animator trigger. OnDestroy removes the same six listeners, so
 * a destroyed panel is not called by events that outlive it.
 */
using TMPro;
using UnityEngine;

public class Quantities : MonoBehaviour
{
    public TextMeshProUGUI goldBarsQuantity;
    public TextMeshProUGUI hintsQuantity;
    public TextMeshProUGUI timeStopsQuantity;

    Animator _animator;


    private void Start()
    {
        // Fetched before the listeners are added, since the animation handlers use it.
        _animator = GetComponent<Animator>();

        goldBarsQuantity.text = GoldBars.Current.ToString();
        hintsQuantity.text = Hints.Current.ToString();
        timeStopsQuantity.text = TimeStop.Current.ToString();

        GoldBars.ValueChanged.AddListener(SetGoldBarsQuantity);
        GoldBars.ValueIncreased.AddListener(PlayGoldBarsAnimation);

        Hints.ValueChanged.AddListener(SetHintsQuantity);
        Hints.ValueIncreased.AddListener(PlayHintAnimation);

        TimeStop.ValueChanged.AddListener(SetTimeStopsQuantity);
        TimeStop.ValueIncreased.AddListener(PlayTimeStopAnimation);
    }

    private void OnDestroy()
    {
        GoldBars.ValueChanged.RemoveListener(SetGoldBarsQuantity);
        GoldBars.ValueIncreased.RemoveListener(PlayGoldBarsAnimation);

        Hints.ValueChanged.RemoveListener(SetHintsQuantity);
        Hints.ValueIncreased.RemoveListener(PlayHintAnimation);

        TimeStop.ValueChanged.RemoveListener(SetTimeStopsQuantity);
        TimeStop.ValueIncreased.RemoveListener(PlayTimeStopAnimation);
    }

    private void SetGoldBarsQuantity(int value)
    {
        goldBarsQuantity.text = value.ToString();
    }

    private void SetHintsQuantity(int value)
    {
        hintsQuantity.text = value.ToString();
    }

    private void SetTimeStopsQuantity(int value)
    {
        timeStopsQuantity.text = value.ToString();
    }

    /// <summary>
    /// Trigger names come from the shared Strings.AnimatorParameters constants and must match
    /// parameters on this Animator.
    /// </summary>
    private void PlayGoldBarsAnimation()
    {
        _animator.SetTrigger(Strings.AnimatorParameters.GoldBars);
    }

    private void PlayHintAnimation()
    {
        _animator.SetTrigger(Strings.AnimatorParameters.Hint);
    }

    private void PlayTimeStopAnimation()
    {
        _animator.SetTrigger(Strings.AnimatorParameters.TimeStop);
    }
}
