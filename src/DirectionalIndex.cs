/*
 * Index that walks through an array in one direction and clamps at its ends. The constructor
 * starts it at the end it moves away from, Iterate steps it one place, and the Value setter clamps
 * and records that an end was hit. Previous, Next, Min and Max express the ends relative to the
 * direction of travel.
 */
using Newtonsoft.Json;
using UnityEngine;

public class DirectionalIndex
{
    public Direction direction;

    private int _index;
    /// <summary>
    /// Never assigned, so the lower bound is always 0.
    /// </summary>
    private int leftMax;
    private int rightMax;

    /// <summary>
    /// Once set by a clamp it stays true, because nothing in this class clears it.
    /// </summary>
    public bool HasReachedMax = false;

    /// <summary>
    /// For arrayLength 4: Right starts at 0 and Left starts at 3. A direction other than these two
    /// leaves the index at 0.
    /// </summary>
    public DirectionalIndex(int arrayLength, Direction direction)
    {
        this.direction = direction;
        rightMax = arrayLength - 1;
        switch (direction)
        {
            case Direction.Right:
                _index = leftMax;
                break;
            case Direction.Left:
                _index = rightMax;
                break;
        }
    }

    public int Value
    {
        get { return _index; }
        // Out-of-range values are clamped, not rejected. Example with arrayLength 4: setting 4
        // stores 3, and setting -1 stores 0, and both set HasReachedMax.
        set
        {
            _index = value;
            if (_index < leftMax)
            {
                _index = leftMax;
                HasReachedMax = true;
            }
            else if (_index > rightMax)
            {
                _index = rightMax;
                HasReachedMax = true;
            }
        }
    }
    /// <summary>
    /// Example with arrayLength 4 and Right: the values go 0, 1, 2, 3, and the fourth call tries 4,
    /// stays at 3 and sets HasReachedMax.
    /// </summary>
    public void Iterate()
    {
        switch (direction)
        {
            case Direction.Right:
                Value++;
                break;
            case Direction.Left:
                Value--;
                break;
        }
    }

    /// <summary>
    /// Returns the index one step back against the direction, held at the starting end. Left at 3
    /// with length 4 returns 3.
    /// </summary>
    public int Previous
    {
        get
        {
            switch (direction)
            {
                case Direction.Right:
                    return Value > leftMax ? Value - 1 : leftMax;
                case Direction.Left:
                    return Value < rightMax ? Value + 1 : rightMax;
                default:
                    return rightMax;
            }
        }
    }

    /// <summary>
    /// Returns the index one step ahead, held at the far end so it never leaves the array.
    /// </summary>
    public int Next
    {
        get
        {
            switch (direction)
            {
                case Direction.Right:
                    return Value < rightMax ? Value + 1 : rightMax;
                case Direction.Left:
                    return Value > leftMax ? Value - 1 : leftMax;
                default:
                    return rightMax;
            }
        }
    }

    /// <summary>
    /// Min is the starting end and Max the finishing end. For Left they are swapped, so Min is the
    /// top index.
    /// </summary>
    public int Min
    {
        get
        {
            switch (direction)
            {
                case Direction.Right:
                    return leftMax;
                case Direction.Left:
                    return rightMax;
                default:
                    return leftMax;
            }
        }
    }

    public int Max
    {
        get
        {
            switch (direction)
            {
                case Direction.Right:
                    return rightMax;
                case Direction.Left:
                    return leftMax;
                default:
                    return rightMax;
            }
        }
    }
}
