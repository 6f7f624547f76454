using UnityEngine;

public class Chest : PickUpItem
{
    /// <summary>
    /// Raised after the base pickup has scored, so listeners see the updated score. The empty
    /// delegate lets it be invoked with no subscribers.
    /// </summary>
    public static event Quest.EventNoParams ChestCollected = 
        delegate {};
    
    private Coordinates location;
    private Ground myGround;
    private SpriteRenderer rndrr;


    public override PlayTimeScore.Types ScoreType => PlayTimeScore.Types.Chest;
    public override void OnPickUp(Character picker, Vector3 position)
    {
        GameAudio.Instance.PlayChestSound();
        // The item's own position is passed, not the one given, so the pickup effect spawns on the
        // chest.
        base.OnPickUp(picker, transform.position);
        ChestCollected();
    }

    public override void Initialize(Model.Object myModel)
    {
        base.Initialize(myModel);
        location = myModel.location;
    }

    // Start is called before the first frame update
    void Start()
    {
        rndrr = GetComponentInChildren<SpriteRenderer>();
        rndrr.sprite = GraphicsSprite;

        // Must run after Initialize has set location, or it reads the ground at the default
        // coordinates.
        myGround = Level.Ground(location);

        // Subscribe to Level.OnLevelChange event.
        Level.Instance.OnLevelChange.AddListener(LevelChanged);

        UpdateLayerOrder();
    }

    void OnDestroy()
    {
        if (Level.Instance != null)
        {
            Level.Instance.OnLevelChange.RemoveListener(LevelChanged);
        }
    }

    /// <summary>
    /// Reacts only while unsupported or when its own ground tile changed; then it re-reads the
    /// ground at its stored location.
    /// </summary>
    private void LevelChanged(Ground g, DigInitiator initiator)
    {
        if (myGround == null || g == myGround)
        {
            myGround = Level.Ground(location);
            UpdateLayerOrder();
        }
    }

    /*
     * Changes the Sorting Layer of this object's SpriteRenderer.
     * If this object is not above Coordinates.Nothing level, then it should 
     * make it look as if it is under the ground but above the ground under it, 
     * by setting its sorting layer to "Falling Ground Layer". Else it should 
     * stay above the ground under it, so just set its layer to "Behind Player".
     */
    void UpdateLayerOrder()
    {
        // Order of rendering: (back to front)
        // 1) Ground layer (just a single ground tile existing in the same position in the level)
        // 2) Interactive Layer (This layer)
        // 3) Falling ground (if this object is in the level line above the ground)
        // 4) Player layer (player)
        if (myGround == null || (myGround.Type == GroundType.SuspendedBridge)) // Somewhere in the air, free falling down.
        {
            // Without ground, or on a suspended bridge, the chest draws in the falling layer with
            // depth and order taken from its tile, so falling ground sorts against it.
            rndrr.sortingLayerName = "Falling Ground Layer";
            var pos = transform.position;
            pos.z = location.LayerZValue;
            transform.position = pos;
            rndrr.sortingOrder = Ground.CalculateSortingLayerOrder(new Coordinates(pos));
        }
        else
        {
            rndrr.sortingLayerName = "Behind Player";
            var pos = transform.position;
            // On solid ground depth resets to zero and sorting is left to the layer alone.
            pos.z = 0;
            transform.position = pos;
        }
    }
}
