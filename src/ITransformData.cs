/*
 * Editable 2D position, scale and rotation, plus deletion of the object.
 */
using UnityEngine;

public interface ITransformData
{
    Vector2 Position { set; get; }
    Vector2 Scale { set; get; }
    float Rotation { set; get; }
    void Delete();
}
