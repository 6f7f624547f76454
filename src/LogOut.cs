/*
 * Logs the player out of Facebook only after the game progress dataset has finished syncing. The
 * logout request registers a completion listener, shows the loading indicator and starts the sync.
 * The listener then logs out, hides loading, refreshes the Facebook button and hides this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class LogOut : MonoBehaviour {

	Animator _animator;
	
	// Use this for initialization
	void Start () {
		_animator = GetComponent<Animator>();
	}

	public void LogOutFromFacebook() {
		// The listener is attached before the sync starts, so a completion raised during
		// Synchronize still reaches Disconnect.
		AmazonManager.CognitoManager.SyncComplete.AddListener(Disconnect);
		MenuReferences.Instance.loading.SetActive(true);
		AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, true);
	}

	public void ClosePopup() {
		_animator.SetTrigger(Strings.AnimatorParameters.Hide);
	}

	private void Deactivate() {
		gameObject.SetActive(false);
	}

	private void PlayOpenSound() {
		MenuAudio.Instance.PlayPopupOpen();
	}

	private void PlayCloseSound() {
		MenuAudio.Instance.PlayPopupClose();
	}

	private void Disconnect() {
		// Removing itself first makes the handler run once, so later syncs do not log the player
		// out again.
		AmazonManager.CognitoManager.SyncComplete.RemoveListener(Disconnect);
		AmazonManager.FacebookManager.LogOut();
		MenuReferences.Instance.loading.SetActive(false);
		MenuUIManager.Instance.SetFacebookButtonState();
		ClosePopup();
	}
}
