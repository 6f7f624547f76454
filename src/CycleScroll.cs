using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using CyclicArray;
using System.Linq;
using Vector2 = UnityEngine.Vector2;

public partial class CycleScroll : MonoBehaviour
{
	private enum InputStates { Released, Pressed }

	/// <summary>
	/// Current state of input interaction.
	/// </summary>
	private InputStates InputState { get; set; }

	/// <summary>
	/// Scroll handle designated in children.
	/// </summary>
	protected ScrollRect scroll;

	/// <summary>
	/// Rect transform for the item prefab to create.
	/// </summary>
	[Header("Cycle Items")]
	public RectTransform itemPrefab;

	/// <summary>
	/// The number of items in the Cycle Scroll.
	/// </summary>
	public int itemCount = 8;

	/// <summary>
	/// The amount of spacing to apply from point to point.
	/// </summary>
	public int itemSpacing = 1000;

	/// <summary>
	/// Maximum distance from center point per item.
	/// </summary>
	internal float maxDistance;

	/// <summary>
	/// Inspector value of focusDelay, kept so OnPress can restore the countdown that UpdateItems
	/// drains.
	/// </summary>
	private float defaultFocusDelay;

	[Header("Cycle Focus")]
	/// <summary>
	/// The index to focus on.
	/// </summary>
	[SerializeField] protected int focusIndex = -1;

	/// <summary>
	/// The delta x value in pixel points that it takes for an item to reposition itself.
	/// </summary>
	public int cycleThreshold = 1000;

	/// <summary>
	/// The delay before focus starts from last interaction.
	/// </summary>
	public float focusDelay = 2f;

	/// <summary>
	/// The speed to reduce the focus delay by.
	/// </summary>
	public float focusDelaySpeed = 10f;

	/// <summary>
	/// The maximum velocity to trigger a ItemFocused event.
	/// </summary>
	public int focusThreshold = 1500;

	/// <summary>
	/// The maximum velocity allowed to lerp the values.
	/// </summary>
	public int focusDelayThreshold = 1000;

	/// <summary>
	/// The amount of speed of lerp to focused item.
	/// </summary>
	public float focusSpeed = 10f;

	/// <summary>
	/// The item currently in focus.
	/// </summary>
	protected Point focusItem;

	/// <summary>
	/// Data representations of each item.
	/// </summary>
	internal CyclicArray<Point> points;

	/// <summary>
	/// Cached game object of the scene's EventSystem.
	/// </summary>
	internal GameObject eventSystem;

	private bool isSetup;

	private bool _canFocus = true;
	private bool dragging;

	public bool IsCentered { get; set; }

	/// <summary>
	/// Determines whether any touch is in the given phase.
	/// </summary>
	public bool IsInTouchPhase(TouchPhase phase)
	{
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == phase) return true;
		}

		return false;
	}

	/// <summary>
	/// Triggered when input is detected and processed.
	/// </summary>
	public bool HasPressedInput
	{
		get { return IsInTouchPhase(TouchPhase.Began); }
	}

	/// <summary>
	/// Triggered when released input is detected and processed.
	/// </summary>
	public bool HasReleasedInput
	{
		get { return IsInTouchPhase(TouchPhase.Ended); }
	}

	public bool IsDragging
	{
		get
		{
			bool result = false;
			// Any touch counts as dragging, but only while the focus delay has not run out.
			result = Input.touchCount > 0;

			return (dragging || result) && focusDelay > 0f;
		}
	}

	protected virtual void Awake()
	{
		// Requires an EventSystem in the scene; without one this throws.
		eventSystem = FindObjectOfType<EventSystem>().gameObject;
		scroll = GetComponentInChildren<ScrollRect>(true);
		// Wrapping and focus run on every scroll value change, and each frame while released and still.
		scroll.onValueChanged.AddListener(UpdateItems);
		defaultFocusDelay = focusDelay;
	}

	protected virtual void Start()
	{
		points = new CyclicArray<Point>(itemCount);
		// SetIndex takes focusIndex by reference and may change it, so it must run before the
		// layout below reads focusIndex.
		points.SetIndex(ref focusIndex);

		for (int i = 0; i < itemCount; i++)
		{
			points[i] = new Point(i, itemCount)
			{
				center = transform.position.x,
				positionStep = itemSpacing,
			};

			points[i].transform = CreateItem(i);

			// Set Position
			points[i].transform.anchoredPosition = new Vector3((i - focusIndex) * itemSpacing, 0, 0);

			// Set Name
			points[i].transform.name = "Item " + i;
		}

		UpdateItems(default(Vector2));
		// Runs after UpdateItems so wrapping and focus are settled before the distance is
		// measured.
		maxDistance = points.Prev.DeltaX;

		// A single item cannot cycle; Update also skips input handling for it.
		if (points.Length == 1)
		{
			scroll.enabled = false;
		}
	}

	protected virtual RectTransform CreateItem(int index)
	{
		return Instantiate(itemPrefab, scroll.content);
	}

	protected void Update()
	{
		if (points == null || points.Length <= 1)
		{
			return;
		}

		if (HasPressedInput)
		{
			OnPress();
		}
		else if (HasReleasedInput)
		{
			OnRelease();
		}
		else if (InputState == InputStates.Released && Stationary)
		{
			// A still scroll raises no value changes, so the countdown and focus are driven here.
			UpdateItems(default(Vector2));
		}
	}

	protected virtual void UpdateItems(Vector2 vec)
	{
		for (int i = 0; i < itemCount; i++)
		{
			// An item that drifts past cycleThreshold from the centre is moved by the whole ring
			// length (8 × 1000 = 8000 with the defaults), so it reappears at the other end.
			if (points[i].DeltaX > cycleThreshold) points[i].Reposition((itemCount * itemSpacing));
			if (points[i].DeltaX < -cycleThreshold) points[i].Reposition(-(itemCount * itemSpacing));
		}

		// The nearest item becomes the focus; First throws when there are no items.
		focusItem = points.OrderBy(i => i.Distance).ToList().First();
		points.Index = focusItem.Index;
		OrderSiblings();

		// Snap only while released and focus is allowed. Otherwise the delay counts down once the
		// content is slow enough, and FocusDelay re-enables focus when it drops below zero.
		if (!IsDragging && CanFocus)
		{
			Focus();
		}
		else if (InputState == InputStates.Released && focusDelay > 0 && SpeedX < focusDelayThreshold)
		{
			FocusDelay -= focusDelaySpeed * Time.deltaTime;
		}
	}

	protected virtual void LateUpdate()
	{
		// Fires every frame while slow and released, so OnItemFocused must tolerate repeated calls
		// with the same item.
		if (!IsDragging && SpeedX < focusThreshold && focusItem != null)
		{
			OnItemFocused(focusItem);
		}
	}

	/// <summary>
	/// Determines if the content is travelling to the left.
	/// </summary>
	protected bool ToLeft
	{
		get { return !Stationary && scroll.velocity.x < 0; }
	}

	/// <summary>
	/// Determines if the content is travelling to the right.
	/// </summary>
	protected bool ToRight
	{
		get { return !Stationary && scroll.velocity.x > 0; }
	}

	/// <summary>
	/// Is the ScrollRect completely stationary?
	/// </summary>
	protected bool Stationary
	{
		get { return scroll.velocity.Equals(Vector2.zero); }
	}

	/// <summary>
	/// The absolute value of the x-axis velocity.
	/// </summary>
	protected float SpeedX
	{
		get { return Mathf.Abs(scroll.velocity.x); }
	}

	private void Focus()
	{
		Vector2 anchoredPosition = scroll.content.anchoredPosition;
		float targetX = -focusItem.transform.anchoredPosition.x;

		// Moves a fraction of the remaining gap each frame, about one sixth at 60 fps with
		// focusSpeed 10, so it eases in without landing exactly. Lerp clamps t, so a long frame
		// snaps.
		scroll.content.anchoredPosition = new Vector2(
			Mathf.Lerp(anchoredPosition.x, targetX, Time.deltaTime * focusSpeed), 
			anchoredPosition.y
		);
	}

	internal void FocusImmediate()
	{
		// Velocity is cleared first so inertia does not pull the content off the item next frame.
		// Requires a focused item.
		scroll.velocity = Vector2.zero;
		scroll.content.anchoredPosition = new Vector2(-focusItem.transform.anchoredPosition.x, scroll.content.anchoredPosition.y);
	}

	protected virtual void OnItemFocused(Point point)
	{
		focusIndex = focusItem.Index;
	}

	protected virtual void OnCentered()
	{
		Debug.Log("CENTERED");
		IsCentered = true;
	}

	protected virtual bool CanFocus
	{
		get { return _canFocus; }
		set { _canFocus = value; }
	}

	private float FocusDelay
	{
		get { return focusDelay; }
		set
		{
			focusDelay = value;

			// Only dropping below zero re-enables focus; OnPress writes the field directly and
			// disables focus itself.
			if (focusDelay < 0)
			{
				CanFocus = true;
			}
		}
	}

	/// <summary>
	/// Reorders the parent to reflect content change.
	/// </summary>
	private void OrderSiblings()
	{
		// Later siblings draw on top. Each pair takes two slots, so count shifts the ones after
		// it: pairs (a,b), (c,-), (d,e) give a 0, b 1, c 2, d 3, e 4.
		Tuple<int?, int?>[] ba = points.OrderBackToFront();
		int count = 0;

		for (int i = 0; i < ba.Length; i++)
		{
			if (ba[i].first != null)
			{
				points[ba[i].first.Value].transform.transform.SetSiblingIndex(i + count);
			}

			if (ba[i].second != null)
			{
				points[ba[i].second.Value].transform.transform.SetSiblingIndex(i + count + 1);
				count++;
			}
		}
	}

	public virtual void OnPress()
	{
		InputState = InputStates.Pressed;
		CanFocus = false;
		focusDelay = defaultFocusDelay;
		// Cleared so LateUpdate reports no focus while pressed; the next UpdateItems picks one
		// again.
		focusItem = null;
        IsCentered = false;
	}

	public virtual void OnRelease()
	{
		InputState = InputStates.Released;
		// A slow release settles at once; a fast flick is left to inertia and the focus delay.
		if (SpeedX < focusThreshold)
		{
			UpdateItems(default(Vector2));
			OnItemFocused(focusItem);
		}
	}

	public virtual void BeginDrag()
	{
		// Keeps IsDragging true without touches, for example with a mouse.
		dragging = true;
	}

	public void EndDrag()
	{
		dragging = false;
	}
}
