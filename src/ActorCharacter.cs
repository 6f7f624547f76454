using UnityEngine;
using Gamelogic.Extensions;

//Acts simply as a father class, does not implement anything in particular
//It serves that characters, enemies, standable objects, etc can be controlled by the same script
public class ActorCharacter : ActorOld
{
    internal Orientation Orientation { get; set; }

    internal Animator mainAnimator;

    protected override void Awake()
    {
        base.Awake();
        mainAnimator = GetComponentInChildren<Animator>(true);
    }

    /// <summary>
    /// Facing is the sign of the animator's x scale: positive when the target is left of the
    /// source, negative when right. Equal x, or the same facing as before, leaves the scale
    /// unchanged.
    /// </summary>
    public void SetOrientation(Vector3 source, Vector3 target)
    {
        var scale = mainAnimator.transform.localScale;
        if (target.x < source.x && Orientation != Orientation.Left)
        {
            scale.x = Mathf.Abs(scale.x);
            Orientation = Orientation.Left;
        }
        else if (target.x > source.x && Orientation != Orientation.Right)
        {
            scale.x = -Mathf.Abs(scale.x);
            Orientation = Orientation.Right;
        }
        mainAnimator.transform.localScale = scale;
    }
}
