/*
 * Each time the popup is enabled, sets its background sprite from the current area, taken from the
 * map's level details or the running game level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupBackgroundHandler : MonoBehaviour {

	internal static Area.Type currentArea;
	public Image placeholder;
	string _currentSceneName;

	void Awake() {
		_currentSceneName = SceneManager.GetActiveScene().name;
	}

	void OnEnable() {
		if (_currentSceneName.Equals("Map")) {
			currentArea = MapReferences.Instance.levelDetails.Area;
		} else if (_currentSceneName.Equals("Game")) {
			currentArea = Level.Instance.graphicsSet.area;
		}
		// In any other scene, the static currentArea keeps its last value, and the asset is loaded
		// from Resources under the area's name.
		placeholder.sprite = Resources.Load<BackgroundByArea>("Area Backgrounds/" + currentArea).backgroundImage;
	}


}
