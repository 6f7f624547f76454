using UnityEngine;

public partial class CycleScroll
{
	/// <summary>
	/// One item of the cycle. Distances are measured in x from the cycle's centre, positive to the
	/// left of it.
	/// </summary>
	public class Point : CyclicArray.Item
	{
		public RectTransform transform;

		/// <summary>
		/// World x of the cycle's centre.
		/// </summary>
		public float center;

		/// <summary>
		/// Spacing from this point to the next.
		/// </summary>
		public float positionStep;

		public Point(int index, int count) : base(index, count)
		{
		}

		public float DeltaX
		{
			get { return center - transform.position.x; }
		}

		public float Distance
		{
			get { return Mathf.Abs(DeltaX); }
		}

		/// <summary>
		/// Within a pixel of the centre, since the focus eases in without landing exactly.
		/// </summary>
		public bool IsCentered
		{
			get { return Distance < 1f; }
		}

		public Orientation Orientation
		{
			get { return DeltaX > 0 ? Orientation.Left : Orientation.Right; }
		}

		/// <summary>
		/// Moves the point along x, e.g. by the whole ring length to wrap it to the other end.
		/// </summary>
		public void Reposition(float offset)
		{
			transform.anchoredPosition += new Vector2(offset, 0);
		}
	}
}
