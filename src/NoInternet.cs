/*
 * Controls a no-connection popup whose scene name is read once in Start. Its three sound methods
 * use that name to pick the Menu, map or Game audio singleton, and in any other scene they play
 * nothing. Close only fires the animator's hide trigger, so the popup is hidden by its animation
 * rather than by deactivating the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NoInternet : MonoBehaviour {

	Animator _animator;
	string _currentScene;

	void Start() {
		_animator = GetComponent<Animator>();
		_currentScene = SceneManager.GetActiveScene().name;
	}
	
	private void Deactivate() {
		gameObject.SetActive(false);
	}

	private void PlayPopupOpenSound() {
		if (_currentScene.Equals("Menu")) {
			MenuAudio.Instance.PlayPopupOpen();
		} else if (Strings.IsMapScene(_currentScene)) {
			MapAudio.Instance.PlayPopupOpen();
		} else if (_currentScene.Equals("Game")) {
			GameAudio.Instance.PlayPopupOpen();
		}
	}

	private void PlayPopupCloseSound() {
		if (_currentScene.Equals("Menu")) {
			MenuAudio.Instance.PlayPopupClose();
		} else if (Strings.IsMapScene(_currentScene)) {
			MapAudio.Instance.PlayPopupClose();
		} else if (_currentScene.Equals("Game")) {
			GameAudio.Instance.PlayPopupClose();
		}
	}

	public void Close() {
		_animator.SetTrigger(Strings.AnimatorParameters.Hide);
	}

	public void PlayCloseSound() {
		if (_currentScene.Equals("Menu")) {
			MenuAudio.Instance.PlayCloseButton();
		} else if (Strings.IsMapScene(_currentScene)) {
			MapAudio.Instance.PlayCloseButton();
		} else if (_currentScene.Equals("Game")) {
			GameAudio.Instance.PlayCloseButton();
		}
	}
}
