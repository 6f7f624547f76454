/*
 * A collectible that hands an accessory type to whoever picks it up and keeps its sprite layered
 * correctly against the ground beneath it. Initialize records the model's location; Start then
 * looks up the ground at that spot, subscribes to level changes and sets the draw layer, and
 * OnDestroy unsubscribes. On a level change the ground is looked up again and the layer recomputed
 * only if the pickup had no ground or the changed ground is its own.
 */
#pragma warning disable 649 // Suppress warnings for missing [Serialized] fields

using UnityEngine;

/// PickUpItem that will give the player an accessory.
public class AccessoryPickup : PickUpItem {
    public Accessory.Type type;

    private Coordinates location;
    private Ground myGround;
    private SpriteRenderer rndrr;

    public override void Initialize(Model.Object myModel) {
        base.Initialize(myModel);
        location = myModel.location;
    }

    private void Start() {
        rndrr = GetComponentInChildren<SpriteRenderer>();
        rndrr.sprite = GraphicsSprite;
        myGround = Level.Ground(location);
        Level.Instance.OnLevelChange.AddListener(LevelChanged);

        UpdateLayerOrder();
    }

    private void OnDestroy() {
        if (Level.Instance != null) {
            Level.Instance.OnLevelChange.RemoveListener(LevelChanged);
        }
    }

    public override void OnPickUp(Character picker, Vector3 position) {
        // Only pickers implementing Accessory.IOwner receive the accessory, but the sound and base
        // handling still run for any picker.
        if (picker is Accessory.IOwner) {
            (picker as Accessory.IOwner).Carrying.HandlePickup(type);
        }
        if (type == Accessory.Type.Rope) {
            GameAudio.Instance.PlayRopePickup();
        }
        else {
            GameAudio.Instance.PlayPickUpSound();
        }
        // Passes this pickup's own position, not the position argument.
        base.OnPickUp(picker, transform.position);
    }

    private void LevelChanged(Ground g, DigInitiator initiator) {
        if (myGround == null || g == myGround) {
            myGround = Level.Ground(location);
            UpdateLayerOrder();
        }
    }

    private void UpdateLayerOrder(){
        // With no ground underneath or a suspended bridge, the sprite joins falling ground, takes
        // its layer's z value and is ordered by its position; otherwise it sits behind the player
        // at z 0.
        if (myGround == null || myGround.Type == GroundType.SuspendedBridge) {
            rndrr.sortingLayerName = "Falling Ground Layer";
            var pos = transform.position;
            pos.z = location.LayerZValue;
            transform.position = pos;
            rndrr.sortingOrder = Ground.CalculateSortingLayerOrder(new Coordinates((Vector2)pos));
        }
        else {
            rndrr.sortingLayerName = "Behind Player";
            var pos = transform.position;
            pos.z = 0f;
            transform.position = pos;
        }
    }
}
