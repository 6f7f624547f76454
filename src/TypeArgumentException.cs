using System;

/// <summary>
/// Thrown when a generic type is given a type argument it cannot work with.
/// </summary>
public class TypeArgumentException : Exception
{
    public TypeArgumentException(string message) : base(message)
    {
    }
}
