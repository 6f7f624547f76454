using System;
using UnityEngine;

/// <summary>
/// Trap tile (gas, projectiles, fire). Its hazards are children that can be shut down, and pressing
/// the trap, by stepping on it or dropping a block on it, disables it for good.
/// </summary>
public class TrapGround : ButtonGround
{
    /// <summary>
    /// Raised for every trap that gets disabled.
    /// </summary>
    public static event Action TrapDisabled;

    private GroundType type;
    private bool isDisabled;

    /// <summary>
    /// One class serves every trap kind, so the kind comes from the level model.
    /// </summary>
    public override GroundType Type
    {
        get { return type; }
    }

    public override void Initialize(Coordinates c, Model.Ground myModel)
    {
        type = myModel.Type;
        base.Initialize(c, myModel);
    }

    public override void OnPress()
    {
        if (isDisabled)
            return;

        isDisabled = true;
        base.OnPress();

        foreach (IDisablable hazard in GetComponentsInChildren<IDisablable>())
        {
            hazard.ShutDown();
        }

        GameAudio.Instance.PlayTrapDisableSound();

        if (TrapDisabled != null)
        {
            TrapDisabled();
        }

        Level.IncreasePlaytimeScore(PlayTimeScore.Types.Trap, transform.position);
    }
}
