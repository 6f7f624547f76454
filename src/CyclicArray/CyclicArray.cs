using System;

namespace CyclicArray
{
	/// <summary>
	/// The index wraps at both ends; count must be positive.
	/// </summary>
	public class Item
	{
		private int count;

		/// <summary>
		/// Creation of an item. Must be created with an specified index and within the bound of the 
		/// current CyclicArray to prevent overflowing.
		/// </summary>
		/// <param name="index">Identifier coinciding with the cyclic array.</param>
		/// <param name="count">Total count of items in the CyclicArray.</param>
		public Item(int index, int count)
		{
			this.count = count;
			Index = index;
		}

		/// <summary>
		/// Retrieves the value given at creation by the CyclicArray in order to keep track.
		/// </summary>
		public int Index { get; private set; }

		/// <summary>
		/// Represents the index value of the item before the current one.
		/// </summary>
		public int PrevIndex
		{
			// With count 8, PrevIndex of 0 is 7 and NextIndex of 7 is 0; with count 1 both are 0.
			get { return Index > 0 ? Index - 1 : count - 1; }
		}

		/// <summary>
		/// Represents the index value of the item after the current one.
		/// </summary>
		public int NextIndex
		{
			get { return Index < count - 1 ? Index + 1 : 0; }
		}

		public float Step
		{
			// Fraction of the ring: index 2 of 8 gives 0.25.
			get { return Index * 1f / count;  }
		}
	}

	public class Vector2 : Item
	{
		public UnityEngine.Vector2 Value;

		public Vector2(int index, int count) : base(index, count)
		{
		}
	}

	public class Float : Item
	{
		public float Value;

		public Float(int index, int count) : base(index, count)
		{
		}
	}

	public class Int : Item
	{
		public float Value;

		public Int(int index, int count) : base(index, count)
		{
		}
	}
}
