/*
 * Lets the player drag a bomb marker from a UI element and, on release, dig out the ground cells
 * around the release point. Start hooks a BeginDrag callback into the object's EventTrigger.
 * OnDragStart records which pointer began the drag, but only if the tutorial allows the bomb.
 * While dragging, Update moves the marker with that pointer. When the pointer lifts, DragEnded
 * spawns the effect and digs. isDragging is static, so every instance shares it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragForBomb : MonoBehaviour
{
	public Transform bombRadiusUI;
	public GameObject bombEffect;
	private Camera cam;

	public static bool isDragging = false;
	private int fingerID;

	void Awake ()
	{
		isDragging = false;
	}


	void Start ()
	{
		EventTrigger trigger = GetComponent<EventTrigger> ();

		cam = Camera.main;
		EventTrigger.Entry entry = new EventTrigger.Entry ();
		entry.eventID = EventTriggerType.BeginDrag;
		entry.callback.AddListener ((data) =>
		{
			OnDragStart ((PointerEventData)data);
		});

		trigger.triggers.Add (entry);
	}


	public void OnDragStart (PointerEventData data)
	{
		if (GameTutorialManager.CanUsePowerUp (PowerUpType.Bomb))
		{
			// A negative pointerId is a mouse button (-1 left, -2 right, -3 middle). Any other value is a touch fingerId.
			fingerID = data.pointerId;
			isDragging = true;
			bombRadiusUI.gameObject.SetActive (true);
		}
	}

	void Update ()
	{
		if (isDragging)
		{
			Vector2 position = Input.mousePosition;
			// Touches are matched by fingerId, and the position falls back to the mouse if none
			// matches. For the mouse, -fingerID - 1 maps -1, -2 and -3 to buttons 0, 1 and 2.
			if (fingerID >= 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch (i);
					if (touch.fingerId != fingerID)
						continue;
					position = touch.position;
					switch (touch.phase)
					{
						case TouchPhase.Ended:
						case TouchPhase.Canceled:
							DragEnded ();
							break;
					}
					break;
				}
			}
			else if (Input.GetMouseButtonUp (-fingerID - 1))
			{
				DragEnded ();
			}
			// This runs after DragEnded in the same frame, so the dig uses the marker position
			// from the previous frame.
			bombRadiusUI.position = new Coordinates (cam.ScreenToWorldPoint (position)).ToPos ();
		}
	}

	void DragEnded ()
	{

		isDragging = false;
		bombRadiusUI.gameObject.SetActive (false);


		Coordinates coords = new Coordinates (bombRadiusUI.transform.position);

		// add explosion effect
		GameObject go = Instantiate (bombEffect);
		go.transform.position = bombRadiusUI.transform.position;
		Destroy (go, 2f);

		List<Ground> digged = new List<Ground> ();
		// k runs 1, 0, -1 and collects a plus shape. For cell (3,4) that is (3,5), (4,4), (3,4),
		// (3,3) and (2,4). The centre comes up twice, and Contains drops the repeat.
		for (int k = 1; k >= -1; k--)
		{
			Ground h = Level.Ground (coords.x, coords.y + k);
			if (h != null && !digged.Contains (h))
				digged.Add (h);
			h = Level.Ground (coords.x + k, coords.y);
			if (h != null && !digged.Contains (h))
				digged.Add (h);
		}

		foreach (Ground h in digged)
		{
			// Cells that are already dug out are skipped.
			if (!h.HasBeenDugOut)
			{
				Level.DigOut (h, DigInitiator.Player);
			}
		}

	}

}
