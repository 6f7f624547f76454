/*
 * Relays left mouse button clicks on a UI element to subscribers through OnClick, passing the
 * holder itself so one handler can serve many holders and branch on Type.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CutsceneInputEventHolder : MonoBehaviour, IPointerClickHandler {
	public enum Types {
		None = 0,

		TrophyRoomButton = 1,
		TrophyBackToHall = 2,
		PetRoomButton    = 3,
		PetRoomBackToHall = 4,
		ExitMansionButton = 5,

		OpenLog = 6,
		CloseLog = 7
	}

	public Types Type { get; set;  }

	internal bool wasHidden;

	public event Action<CutsceneInputEventHolder> OnClick;

	/// <summary>
	/// Right and middle clicks are ignored, and the null check skips the call when no listener is
	/// attached.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData) {
		if (eventData.button == PointerEventData.InputButton.Left) {
			if (OnClick != null) {
				OnClick.Invoke(this);
			}
		}
	}

	public void AddListener(Action<CutsceneInputEventHolder> listener) {
		OnClick += listener;
	}

	public void RemoveListener(Action<CutsceneInputEventHolder> listener) {
		OnClick -= listener;
	}
}
