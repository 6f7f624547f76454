// Stands in for Unity's engine: the host's side of input (Unity has no such API). What is set shows in the next frame.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	public static class InputState
	{
		static readonly List<(int code, bool down)> pending = new List<(int, bool)>();
		static Touch? pendingTouch;
		static Vector2 pendingScroll;
		static Vector2? lastTouch;

		internal static readonly HashSet<int> held = new HashSet<int>(), pressed = new HashSet<int>(), released = new HashSet<int>();
		internal static Touch[] touches = new Touch[0];
		internal static Vector3 mousePosition;
		internal static Vector2 scroll;

		// Mouse buttons share the sets with keys, under codes of their own.
		internal const int MouseCode = 100000;

		public static void Touch(Vector2 screenPosition, TouchPhase phase) =>
			pendingTouch = new Touch { fingerId = 0, position = screenPosition, phase = phase };

		public static void Mouse(Vector2 screenPosition) => mousePosition = screenPosition;

		public static void MouseButton(int button, bool down) => pending.Add((MouseCode + button, down));

		public static void Key(KeyCode key, bool down) => pending.Add(((int)key, down));

		public static void Scroll(Vector2 delta) => pendingScroll = delta;

		internal static void BeginFrame()
		{
			foreach ((int code, bool down) in pending)
			{
				if (down && held.Add(code)) pressed.Add(code);
				if (!down && held.Remove(code)) released.Add(code);
			}
			pending.Clear();
			if (pendingTouch.HasValue)
			{
				Touch t = pendingTouch.Value;
				if (lastTouch.HasValue && t.phase != TouchPhase.Began) t.deltaPosition = t.position - lastTouch.Value;
				touches = new[] { t };
				lastTouch = t.position;
			}
			pendingTouch = null;
			scroll = pendingScroll;
			pendingScroll = Vector2.zero;
		}

		internal static void EndFrame()
		{
			touches = new Touch[0];
			pressed.Clear();
			released.Clear();
		}

		internal static void Reset()
		{
			pending.Clear();
			pendingTouch = null;
			lastTouch = null;
			pendingScroll = scroll = Vector2.zero;
			held.Clear();
			pressed.Clear();
			released.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
