/*
 * Gate ground that opens once a matching set of cipher toggle tiles has been toggled in a fixed
 * order. On Start it collects every toggle in the level model sharing its sequenceID, links each
 * toggle back to itself, and sorts them by their order value. IsNext accepts a toggle only when it
 * is the next one in that sorted order. The last accepted toggle removes the gate's graphic and
 * digs the gate out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CipherGateGround : UndestructableGround
{
    public override GroundType Type { get { return GroundType.CipherGate; } }

    internal int sequenceID;
    internal List<CipherToggleGround> cipher = new List<CipherToggleGround>();

    private void Start()
    {
        List<CipherToggleGround> grounds = new List<CipherToggleGround>();

        Model.Ground[] cipherGrounds = Level.Instance.model.ground.Where(ctg => ctg.Type == GroundType.CipherToggle).ToArray();

        for (int i = 0; i < cipherGrounds.Length; i++)
        {
            var g = (Level.Ground(cipherGrounds[i].location) as CipherToggleGround);
            if (g.sequenceID == sequenceID)
            {
                grounds.Add(g);
                g.cipherGate = this;
            }
        }

        // The sorted list defines the required press sequence used by IsNext.
        cipher = grounds.OrderBy(g => g.order).ToList();
    }

    public override void Initialize(Coordinates c, Model.Ground myModel)
    {
        base.Initialize(c, myModel);
        sequenceID = (myModel as Model.CipherGateGround).sequenceID;
    }

    public bool CipherCompleted
    {
        get { return cipher.All(g => g.isToggled); }
    }

    /// <summary>
    /// Counts the toggles already on and accepts g only if its position in the sequence equals that
    /// count. With three toggles and one already on, index 1 is accepted and index 2 is refused. A
    /// toggle not in the sequence gets IndexOf -1 and is never accepted.
    /// </summary>
    public bool IsNext(CipherToggleGround g)
    {
        int toggled = 0;
        foreach (var item in cipher)
        {
            if (item.isToggled)
                toggled++;
        }
        if (toggled == cipher.IndexOf(g))
        {
            g.isToggled = true;

            if (CipherCompleted)
            {
                // Removes the gate's first child object (its visual) before digging the gate out
                // of the level.
                Destroy(transform.GetChild(0).gameObject);
                Level.DigOut(this);
            }
            return true;
        }
        return false;
    }
}
