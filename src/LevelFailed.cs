/*
 * Failed-level popup. Start titles it with the selected level index and reports the opening to
 * analytics. ConnectToFacebook shows a spinner, starts the log-in, and hides the spinner on
 * StartUpCompleted. RestartLevel reloads the Game scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class LevelFailed : GamePopup
{
	private const string TITLE = "Level ";
	public TextMeshProUGUI title;
	public GameObject loading;

	void Start ()
	{
		title.text = TITLE + ApplicationManager.Instance.selectedLevelIndex.ToString ();
		AnalyticsManager.SendPopupOpened (Popup.LevelFailed);
	}

	public void ConnectToFacebook ()
	{
		loading.SetActive (true);
		// A single listener is kept registered. The spinner hides when startup completes,
		// whatever the result.
		AmazonManager.StartUpCompleted.RemoveListener (OnStartUpCompleted);
		AmazonManager.StartUpCompleted.AddListener (OnStartUpCompleted);

		AmazonManager.FacebookManager.HandleLogIn ();

	}

	public void RestartLevel ()
	{
		SceneLoader.Load ("Game", true);
	}

	private void OnStartUpCompleted (ActionResult action)
	{
		loading.SetActive (false);
	}

	void OnDestroy ()
	{
		// Unsubscribing stops the static event from calling back into a destroyed popup.
		AmazonManager.StartUpCompleted.RemoveListener (OnStartUpCompleted);
	}
}
