using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Undiggable tile that is pressed by a character stepping onto it or by a moving block coming to
/// the cell on top of it. Its look comes from the level's graphics set, like RollingGround's.
/// </summary>
public class ButtonGround : UndestructableGround
{
    internal Animator anim;

    private void Start()
    {
        GameObject graphics = new GameObject("Button Ground Graphic", typeof(SpecialGroundGraphics));
        graphics.GetComponent<SpecialGroundGraphics>().Initialize(Prefab, this, new List<Ground>(), false);
        graphics.transform.SetParent(Level.Instance.specialGround, true);
        anim = graphics.GetComponentInChildren<Animator>();

        Level.Instance.OnLevelChange.AddListener(LevelChanged);
    }

    private void OnDestroy()
    {
        if (Level.Instance != null)
        {
            Level.Instance.OnLevelChange.RemoveListener(LevelChanged);
        }
    }

    public override void Approached(ApproachDirection direction, Character c)
    {
        // A character has come to the cell on top.
        if (direction == ApproachDirection.Above)
        {
            OnPress();
        }
    }

    private void LevelChanged(Ground g, DigInitiator initiator)
    {
        // Moving blocks report every cell they enter, so this fires once as one reaches the cell
        // on top.
        if (g is MovingGround && !g.HasBeenDugOut && g.Location == Location + new Coordinates(0, 1))
        {
            OnPress();
        }
    }

    public virtual void OnPress()
    {
        anim.SetTrigger("pressed");
    }
}
