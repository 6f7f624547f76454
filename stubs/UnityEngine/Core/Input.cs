// Stands in for Unity's engine: touches, mouse and keys, as the host sets them for a frame.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition => InputState.mousePosition;
		public static Vector2 mouseScrollDelta => InputState.scroll;
		public static int touchCount => InputState.touches.Length;
		public static Touch[] touches => (Touch[])InputState.touches.Clone();
		public static Touch GetTouch(int index) => InputState.touches[index];

		public static bool GetKey(KeyCode key) => InputState.held.Contains((int)key);
		public static bool GetKeyDown(KeyCode key) => InputState.pressed.Contains((int)key);
		public static bool GetKeyUp(KeyCode key) => InputState.released.Contains((int)key);
		public static bool GetMouseButton(int button) => InputState.held.Contains(InputState.MouseCode + button);
		public static bool GetMouseButtonDown(int button) => InputState.pressed.Contains(InputState.MouseCode + button);
		public static bool GetMouseButtonUp(int button) => InputState.released.Contains(InputState.MouseCode + button);
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308
	}
}
