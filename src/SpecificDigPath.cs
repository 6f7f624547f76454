/*
 * Supplies the next dig location as nullable Coordinates, so callers must handle the empty case.
 */
using UnityEngine;

public interface SpecificDigPath
{
    Coordinates? GetNextDigLocation();
}
