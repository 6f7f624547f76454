/// <summary>
/// One switch of a cipher: the toggles of a sequence must be pressed in their order to open the
/// CipherGateGround with the same sequence ID, which links itself to them.
/// </summary>
public class CipherToggleGround : ButtonGround
{
    internal CipherGateGround cipherGate;
    internal bool isToggled;
    internal int sequenceID;
    internal int order;

    public override GroundType Type
    {
        get { return GroundType.CipherToggle; }
    }

    public override void Initialize(Coordinates c, Model.Ground myModel)
    {
        base.Initialize(c, myModel);
        Model.CipherToggleGround model = myModel as Model.CipherToggleGround;
        sequenceID = model.sequenceID;
        order = model.order;
    }

    public override void OnPress()
    {
        // A toggle without a gate, or one already set, does nothing.
        if (cipherGate == null || isToggled)
            return;

        base.OnPress();

        // Pressed out of order, the whole sequence has to be entered again.
        if (!cipherGate.IsNext(this))
        {
            foreach (CipherToggleGround toggle in cipherGate.cipher)
            {
                toggle.isToggled = false;
            }
        }
    }
}
