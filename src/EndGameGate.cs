/*
 * Watches for the player standing on the gate and hands the gate to the player once. OnAreaEnter
 * stores the player, turns the component on so Update checks every frame, and also checks at once.
 * OnAreaExit turns it off and forgets the player. Initialize builds the gate graphic under this
 * object, and SetGateForEnter swaps it to the open look facing one side.
 */
using UnityEngine;

public class EndGameGate : ActiveObject, IAreaEffect {
    public GameObject closed, open, spriteLeft, spriteRight;
    internal SpriteRenderer SpriteRenderer{ get; private set; }

    private Player player;

    public void OnAreaEnter(Character c){
        if(c == Player.instance){
            player = (Player)c;
            // Turning the component on starts Update polling, because the player may land or step
            // close enough only after entering the area.
            enabled = true;
            if (ShouldEnter()){
                GateEntered();
            }
        }
    }

    public void OnAreaExit(Character c){
        if(c == Player.instance){
            // Update runs only while enabled, so turning off first keeps ShouldEnter from reading
            // the cleared player.
            enabled = false;
            player = null;
        }
    }

    void Update(){
        if (ShouldEnter()){
            GateEntered();
        }
    }

    virtual internal bool ShouldEnter() {
        // Example: gate at x 5, player at x 5.3 gives 0.3, which passes; at x 5.4 the difference
        // 0.4 is not below 0.4 and fails.
        return player.IsGrounded && !player.IsDead && Mathf.Abs(player.transform.position.x - transform.position.x) < 0.4f;
    }

    virtual internal void GateEntered() {
        player.EnterGate(this);
        // Turning off stops Update from calling EnterGate again on later frames.
        enabled = false;
    }

    public void SetGateForEnter(bool toLeft){
        open.SetActive(true);
        closed.SetActive(false);

        spriteLeft.SetActive(toLeft);
        spriteRight.SetActive(!toLeft);
    }

    public override void Initialize(Model.Object myModel) {
        base.Initialize(myModel);
        var gate = Instantiate(Level.Instance.graphicsSet.endGameGate, transform);
        gate.transform.localPosition = Vector3.zero;
        // The gate prefab's children must be in the order closed, open, left sprite, right sprite.
        closed = gate.transform.GetChild(0).gameObject;
        open = gate.transform.GetChild(1).gameObject;
        spriteLeft = gate.transform.GetChild(2).gameObject;
        spriteRight = gate.transform.GetChild(3).gameObject;
        SpriteRenderer = open.GetComponent<SpriteRenderer>();
    }

}
