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
		// For example, level index 7 gives "Level 7".
		title.text = TITLE + ApplicationManager.Instance.selectedLevelIndex.ToString ();
		AnalyticsManager.SendPopupOpened (Popup.LevelFailed);
	}

	public void ConnectToFacebook ()
	{
		loading.SetActive (true);
		// A new listener is added on every call. The spinner hides when startup completes,
		// whatever the result.
		AmazonManager.StartUpCompleted.AddListener (delegate (ActionResult action)
		{
			loading.SetActive (false);
		});

		AmazonManager.FacebookManager.HandleLogIn ();

	}

	public void RestartLevel ()
	{
		SceneLoader.Load ("Game", true);
	}
}
