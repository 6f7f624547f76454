using System.Collections.Generic;

/// <summary>
/// Steps through a list as a ring: the last item's next is the first, and the first item's
/// previous is the last.
/// </summary>
public class CircularList<T>
{
    private IList<T> items;

    public CircularList(IList<T> items)
    {
        this.items = items;
    }

    public T GetPrevious(T item)
    {
        int index = items.IndexOf(item);
        return items[(index - 1 + items.Count) % items.Count];
    }

    public T GetNext(T item)
    {
        int index = items.IndexOf(item);
        return items[(index + 1) % items.Count];
    }
}
