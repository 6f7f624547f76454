/*
 * Turns a held touch or the left mouse button into dig attempts on the ground cell under the
 * pointer. This happens only once the game has started, and not while paused or during time stop.
 * Before the start, a newly begun touch may flag scrolling as interrupted.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerController : MonoBehaviour {

	public GameObject digEffect;

	public static PlayerController instance;

	internal static ObjectPool digEffectPool;

	Camera cam;
	GameCamera _gameCamera;

	// Use this for initialization
	void Start () {
		cam = GameReferences.Instance.camera.GetComponent<Camera>();
		_gameCamera = GameReferences.Instance.camera;
		instance = this;

		// Holds eight effects; the field is static, so each Start replaces it.
		digEffectPool = new ObjectPool ("Dig Effect Pool", digEffect, 8);
	}

	// Update is called once per frame
	void Update () {
		
		if (GameManager.IsPaused || PressForTimeStop.IsActive) {
			return;
		}

		if (!GameManager.instance.DidGameStart) {
			if (ScrollingInterruptedByUser ()) {
				ApplicationManager.ScrollingInterrupted = true;
			}
			return;
		}

		// Touch takes priority: the mouse is read only when no finger is down, and only the first
		// touch is used.
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			Vector3 worldPoint = cam.ScreenToWorldPoint (touch.position);

			// Touches are skipped over UI or while any UI object is selected; the mouse branch
			// checks only whether the pointer is over UI.
			if (!EventSystem.current.IsPointerOverGameObject (touch.fingerId)) {
				if (EventSystem.current.currentSelectedGameObject == null) {
					Ground ground = Level.Ground (new Coordinates (worldPoint));
					if (ground != null) {
						if (ground.DigAttempt (DigInitiator.Player)) {
							Effects.Dig (ground.Location.ToPos (), true);
						}
					}
				}
			}
		} else if (Input.GetMouseButton (0)) {
			Vector3 worldPoint = cam.ScreenToWorldPoint (Input.mousePosition);
			if (!EventSystem.current.IsPointerOverGameObject ()) {
				Ground ground = Level.Ground (new Coordinates (worldPoint));
				if (ground != null) {
					if (ground.DigAttempt (DigInitiator.Player)) {
						Effects.Dig (ground.Location.ToPos (), true);
					}
				}
			}
		}
	}

	bool ScrollingInterruptedByUser() {
		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				if (!ApplicationManager.ScrollingInterrupted) {
					if (_gameCamera.ScrollingCanBeInterrupted) {
						return true;
					}
				}
			}
		}

		return false;
	}

}
