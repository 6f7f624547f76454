// Stands in for Unity's engine: the UI event system, its pointer events and handler interfaces (the host's clicks and drags come in through StandIn.Pointer).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem _current;
		[NonSerialized] GameObject _selected;

		static EventSystem()
		{
			Engine.Resetting += () => _current = null;
		}

		// The last one enabled, as in Unity.
		public static EventSystem current { get { return _current; } set { _current = value; } }
		public GameObject currentSelectedGameObject { get { return _selected; } }

		/// <summary>
		/// In this stub, selecting only records the object. Unity's EventSystem also sends deselect
		/// and select events to the old and new objects.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { _selected = selected; }

		// True while the host's pointer is on the UI (a Pointer call, or Pointer.OverUI set by the host).
		public bool IsPointerOverGameObject() { return Pointer.OverUI; }
		/// <summary>
		/// The stub ignores pointerId, so every pointer gets the same Pointer.OverUI answer. Unity
		/// asks about the given pointer only.
		/// </summary>
		public bool IsPointerOverGameObject(int pointerId) { return Pointer.OverUI; }

		protected void OnEnable() { _current = this; }

		protected void OnDisable()
		{
			if (_current == this) _current = null;
		}
	}

	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
		/// <summary>
		/// The stub drops the event system passed in, so this event data keeps no link to it.
		/// Unity's event data stores the event system it was made for.
		/// </summary>
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left = 0,
			Right = 1,
			Middle = 2
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public InputButton button { get; set; }
		// -1 is the left mouse button, 0 and up are touches.
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public enum EventTriggerType
	{
		PointerDown = 2,
		PointerUp = 3,
		PointerClick = 4,
		Drag = 5,
		BeginDrag = 13,
		EndDrag = 14
	}

	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] List<Entry> _triggers = new List<Entry>();

		public List<Entry> triggers { get { return _triggers; } set { _triggers = value; } }

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (var entry in _triggers.ToArray())
				if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
		}

		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
	}
}
