/*
 * Counts down the remaining unlimited-energy time on this object's text label. OnEnable captures
 * the end moment, and Update redraws hh:mm:ss every frame while that moment is still in the
 * future. After it has passed, Update asks MapUIManager to refresh the energy display on every
 * frame.
 */
using System;
using UnityEngine;
using TMPro;

public class InfiniteEnergyTimer : MonoBehaviour
{
    public static InfiniteEnergyTimer Instance { get; set; }

    private TextMeshProUGUI _timer;
    private DateTime _endMoment;
    private TimeSpan _timeLeft;

    private void Awake()
    {
        // Only the first instance registers; later ones leave Instance unchanged.
        if (Instance == null)
            Instance = this;
    }

    private void OnEnable()
    {
        _endMoment = CognitoWrapper.UnlimitedEnergyEnd;
    }

    private void Start()
    {
        _timer = GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        if (_endMoment > DateTime.Now)
        {
            _timeLeft = _endMoment - DateTime.Now;
            // Only the Hours component is shown, so days are dropped: 26 h 5 min 3 s left displays
            // as 02:05:03.
            _timer.text = string.Format("{0:00}:{1:00}:{2:00}", _timeLeft.Hours, _timeLeft.Minutes, _timeLeft.Seconds);
        }
        else
        {
            MapUIManager.Instance.UpdateEnergyDisplay(Energy.Current);
        }
    }
}
