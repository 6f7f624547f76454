// Stands in for Unity's engine: UI transforms. The anchored position is the local position.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			get => m_LocalPosition;
			set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
		}

		public Vector3 anchoredPosition3D { get => m_LocalPosition; set => m_LocalPosition = value; }

		/// <summary>
		/// Size is sizeDelta alone; Unity also adds the anchors' spread across the parent.
		/// </summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
