// Stands in for Unity's engine: cameras, converting between screen and world through an orthographic view.
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Every conversion treats the camera as orthographic, even when orthographic is false. One
	/// pixel spans orthographicSize * 2 / pixelRect.height world units, which is 1/192 at the
	/// defaults.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }

		// The enabled camera tagged MainCamera on an active object.
		public static Camera main
		{
			get
			{
				foreach (Camera cam in Engine.LiveComponents<Camera>())
					if (cam.enabled && cam.m_GameObject.m_Tag == "MainCamera") return cam;
				return null;
			}
		}

		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		public float aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

		// Draws nothing here.
		public void Render() { }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float unit = orthographicSize * 2f / p.height;
			Vector3 local = new Vector3((position.x - p.x - p.width / 2f) * unit, (position.y - p.y - p.height / 2f) * unit, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float unit = orthographicSize * 2f / p.height;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / unit + p.x + p.width / 2f, local.y / unit + p.y + p.height / 2f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return ScreenToWorldPoint(new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z);
		}

		public Ray ScreenPointToRay(Vector3 pos)
		{
			pos.z = nearClipPlane;
			return new Ray(ScreenToWorldPoint(pos), transform.forward);
		}
	}

	[System.Flags]
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

	public static class Screen
	{
		/// <summary>
		/// The screen stays fixed at 1080 by 1920 until SetResolution, which ignores fullscreen;
		/// Unity reports the real display.
		/// </summary>
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		/// <summary>
		/// The same seed gives a different sequence from Unity's generator.
		/// </summary>
		public static void InitState(int seed) => random = new System.Random(seed);
		public static float value => (float)random.NextDouble();
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
	}
}
