// Stands in for Unity's engine: the pointer input module that turns the host's clicks and drags into UI events.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
	// Events go to the handlers on the target, or on the nearest parent that has them, as Unity's event system sends them.
	public static class Pointer
	{
		static Pointer()
		{
			Engine.Resetting += () => OverUI = false;
		}

		// What EventSystem.IsPointerOverGameObject answers; true while a Pointer call runs, and the host may set it.
		public static bool OverUI { get; set; }

		// Press and release on the target; returns whether anything handled it. With the event system off no UI event is sent.
		public static bool Click(GameObject target, int pointerId = 0)
		{
			if (target == null || !target.activeInHierarchy || EventSystem.current == null) return false;
			return OnUI(() =>
			{
				var data = Press(target, target.transform.position, pointerId);
				GameObject press = Down(target, data);
				Release(target, press, data);
				return !ReferenceEquals(press, null); // a click that loads a scene has destroyed its handler by now
			});
		}

		// Press at fromScreen, move to toScreen in steps (eachStep runs after each, e.g. a frame), release; returns whether anything handled it.
		public static bool Drag(GameObject target, Vector2 fromScreen, Vector2 toScreen, int steps = 5, int pointerId = 0, Action eachStep = null)
		{
			if (target == null || !target.activeInHierarchy || EventSystem.current == null) return false;
			return OnUI(() =>
			{
				var data = Press(target, fromScreen, pointerId);
				GameObject press = Down(target, data);
				GameObject drag = Handler<IDragHandler>(target);
				if (drag == null)
				{
					data.position = toScreen;
					Release(target, press, data);
					return press != null;
				}
				Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
				if (press != drag)
				{
					Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
					press = null;
				}
				for (int i = 1; i <= Math.Max(1, steps); i++)
				{
					Vector2 p = Vector2.Lerp(fromScreen, toScreen, i / (float)Math.Max(1, steps));
					data.delta = p - data.position;
					data.position = p;
					Execute<IDragHandler>(drag, h => h.OnDrag(data));
					eachStep?.Invoke();
				}
				Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
				Execute<IEndDragHandler>(drag, h => h.OnEndDrag(data));
				return true;
			});
		}

		// A press that hits no UI object (a tap on the world) clears the selection.
		public static void PressOnNothing()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);
		}

		// An active interactable control, or something that takes clicks or presses, while the event system is on.
		public static bool IsClickable(GameObject go)
		{
			if (go == null || !go.activeInHierarchy || EventSystem.current == null) return false;
			var selectable = go.GetComponent<Selectable>();
			if (selectable != null && selectable.IsActive() && selectable.IsInteractable()) return true;
			return Handlers<IPointerClickHandler>(go).Exists(h => !(h is Selectable)) || Handlers<IPointerDownHandler>(go).Exists(h => !(h is Selectable));
		}

		static bool OnUI(Func<bool> gesture)
		{
			bool was = OverUI;
			OverUI = true;
			try { return gesture(); }
			finally { OverUI = was; }
		}

		// A press elsewhere than the selected control clears the selection; a control selects itself on pointer down.
		static PointerEventData Press(GameObject target, Vector2 position, int pointerId)
		{
			var system = EventSystem.current;
			if (system != null && system.currentSelectedGameObject != Handler<Selectable>(target)) system.SetSelectedGameObject(null);
			return new PointerEventData(system) { position = position, pressPosition = position, pointerId = pointerId, button = PointerEventData.InputButton.Left };
		}

		// The object that took the press: the nearest pointer-down handler, else the nearest click handler.
		static GameObject Down(GameObject target, PointerEventData data)
		{
			GameObject press = Handler<IPointerDownHandler>(target);
			if (press != null) Execute<IPointerDownHandler>(press, h => h.OnPointerDown(data));
			return press != null ? press : Handler<IPointerClickHandler>(target);
		}

		// A click counts only when the object that took the press is the one that takes the click.
		static void Release(GameObject target, GameObject press, PointerEventData data)
		{
			if (press == null) return;
			Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
			if (press == Handler<IPointerClickHandler>(target)) Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
		}

		static GameObject Handler<T>(GameObject go) where T : class
		{
			for (var t = go.transform; t != null; t = t.parent)
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			return null;
		}

		static List<T> Handlers<T>(GameObject go) where T : class
		{
			var found = new List<T>();
			foreach (var c in go.GetComponents<Component>())
			{
				var b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled)) found.Add(c as T);
			}
			return found;
		}

		static void Execute<T>(GameObject go, Action<T> call) where T : class
		{
			if (go == null) return;
			foreach (var h in Handlers<T>(go)) call(h);
		}
	}
}
