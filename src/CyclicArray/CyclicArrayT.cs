using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fixed-size array read as a ring around a centre index; indices wrap at both ends.
/// </summary>
public class CyclicArray<T> : IEnumerable<T>
{
	private T[] items;
	private int index;

	public CyclicArray(int count)
	{
		items = new T[count];
	}

	public T this[int i]
	{
		get { return items[Wrap(i)]; }
		set { items[Wrap(i)] = value; }
	}

	public int Length
	{
		get { return items.Length; }
	}

	/// <summary>
	/// The centre index.
	/// </summary>
	public int Index
	{
		get { return index; }
		set { index = Wrap(value); }
	}

	/// <summary>
	/// Makes the index the centre, writing back its wrapped value, e.g. -1 becomes the last index.
	/// </summary>
	public void SetIndex(ref int index)
	{
		Index = index;
		index = Index;
	}

	public T Center
	{
		get { return this[index]; }
	}

	public T Prev
	{
		get { return this[index - 1]; }
	}

	public T Next
	{
		get { return this[index + 1]; }
	}

	/// <summary>
	/// Index pairs at the same distance left and right of the centre, farthest first and the centre
	/// last. Where both sides meet at one item, the pair's second is null.
	/// </summary>
	public Tuple<int?, int?>[] OrderBackToFront()
	{
		List<Tuple<int?, int?>> order = new List<Tuple<int?, int?>>();

		for (int distance = Length / 2; distance > 0; distance--)
		{
			int left = Wrap(index - distance);
			int right = Wrap(index + distance);
			order.Add(new Tuple<int?, int?>(left, right != left ? right : (int?)null));
		}

		order.Add(new Tuple<int?, int?>(index, null));
		return order.ToArray();
	}

	/// <summary>
	/// OrderBackToFront as one list of indices.
	/// </summary>
	public List<int> OrderBackToFrontFlat()
	{
		List<int> flat = new List<int>();

		foreach (Tuple<int?, int?> pair in OrderBackToFront())
		{
			flat.Add(pair.first.Value);

			if (pair.second != null)
				flat.Add(pair.second.Value);
		}

		return flat;
	}

	public IEnumerator<T> GetEnumerator()
	{
		return ((IEnumerable<T>)items).GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	private int Wrap(int i)
	{
		return ((i % items.Length) + items.Length) % items.Length;
	}
}
