using System;
using System.Collections.Generic;

/// <summary>
/// A value that raises OnValueChange whenever it is set to something different.
/// </summary>
public class ObservedValue<T>
{
    private T _value;

    public event Action OnValueChange;

    public ObservedValue(T initialValue)
    {
        _value = initialValue;
    }

    public T Value
    {
        get { return _value; }
        set
        {
            // Setting the same value raises nothing.
            if (EqualityComparer<T>.Default.Equals(_value, value))
                return;

            _value = value;
            if (OnValueChange != null)
                OnValueChange();
        }
    }

    /// <summary>
    /// Changes the value without raising OnValueChange.
    /// </summary>
    public void SetSilently(T value)
    {
        _value = value;
    }
}
