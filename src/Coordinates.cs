using UnityEngine;

/// <summary>
/// A grid cell. Cells are one unit wide and high and the cell (x, y) is centred on the world point
/// (x, y), so a world position belongs to the cell it rounds to. Public fields, so level files
/// (XmlSerializer) and the inspector store it as x and y.
/// </summary>
[System.Serializable]
public struct Coordinates
{
    public int x;
    public int y;

    public Coordinates(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// The cell a world point lies in, e.g. (2.4, 3.6) gives (2, 4).
    /// </summary>
    public Coordinates(Vector2 v) : this(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y))
    {
    }

    /// <summary>
    /// z is ignored.
    /// </summary>
    public Coordinates(Vector3 v) : this((Vector2)v)
    {
    }

    /// <summary>
    /// The cell's centre at z 0.
    /// </summary>
    public Vector3 ToPos()
    {
        return new Vector3(x, y);
    }

    /// <summary>
    /// Depth that follows the cell's sorting order, a hundredth of a unit per order towards the
    /// camera, e.g. the cell (2, 3) with order 210 gives -2.1. Cells higher up or further right are
    /// nearer.
    /// </summary>
    public float LayerZValue
    {
        get { return -Ground.CalculateSortingLayerOrder(this) / 100f; }
    }

    public static bool operator ==(Coordinates a, Coordinates b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Coordinates a, Coordinates b)
    {
        return !(a == b);
    }

    public static Coordinates operator +(Coordinates a, Coordinates b)
    {
        return new Coordinates(a.x + b.x, a.y + b.y);
    }

    public static Coordinates operator -(Coordinates a, Coordinates b)
    {
        return new Coordinates(a.x - b.x, a.y - b.y);
    }

    public override bool Equals(object obj)
    {
        return obj is Coordinates && this == (Coordinates)obj;
    }

    public override int GetHashCode()
    {
        return x * 397 ^ y;
    }

    /// <summary>
    /// Used in editor messages and overlay names, e.g. "(2, 3)".
    /// </summary>
    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
