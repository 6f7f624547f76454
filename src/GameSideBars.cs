/*
 * Keeps the side bars' hint and time-stop counters current. Awake subscribes to both ValueChanged
 * events, and OnDestroy removes the same listeners. Start draws both counters once. Each counter
 * stays hidden on its introduction level until its feature is introduced. Otherwise it shows the
 * count, or "+" when the count is zero.
 */
using TMPro;
using UnityEngine;

public class GameSideBars : MonoBehaviour
{

    public GameObject hintsNumber;
    public TextMeshProUGUI hintsNumberText;
    public GameObject timeStopsNumber;
    public TextMeshProUGUI timeStopsNumberText;

	void Awake ()
	{
		Hints.ValueChanged.AddListener (UpdateHintsNumber);
		TimeStop.ValueChanged.AddListener (UpdateTimeStopsNumber);
	}

	void Start ()
	{
		UpdateHintsNumber ();
		UpdateTimeStopsNumber ();
	}

	void OnDestroy ()
	{
		Hints.ValueChanged.RemoveListener (UpdateHintsNumber);
		TimeStop.ValueChanged.RemoveListener (UpdateTimeStopsNumber);
	}


	/// <summary>
	/// The event's value is ignored and the counter is re-read. The default of 0 lets Start call
	/// this with no argument.
	/// </summary>
	void UpdateHintsNumber (int number = 0)
	{
		if (ApplicationManager.Instance.selectedLevelIndex == HintSystem.IntroductionLevel && !HintSystem.WasIntroduced)
		{
			hintsNumber.SetActive (false);
		}
		else
		{
			hintsNumber.SetActive (true);
			if (Hints.Current > 0)
			{
				hintsNumberText.text = Hints.Current.ToString ();
			}
			else
			{
				hintsNumberText.text = "+";
			}
		}
	}

	void UpdateTimeStopsNumber (int number = 0)
	{
		if (ApplicationManager.Instance.selectedLevelIndex == 15 && !PressForTimeStop.WasIntroduced)
		{
			timeStopsNumber.SetActive (false);
		}
		else
		{
			timeStopsNumber.SetActive (true);
			if (TimeStop.Current > 0)
			{
				timeStopsNumberText.text = TimeStop.Current.ToString ();
			}
			else
			{
				timeStopsNumberText.text = "+";
			}
		}
	}


}
