using UnityEngine;

public class Coin : PickUpItem
{
    public static event Quest.EventIntParam CoinCollected = 
        delegate {};
    /// <summary>
    /// Bonus added to the score when the coin total lands on a multiple of five.
    /// </summary>
    private const int BONUS = 500;

    public int coinWorth;
    
    private Coordinates location;
    private Ground myGround;
    private SpriteRenderer rndrr;

    /// <summary>
    /// A coin worth exactly 5 scores as a coin bag; any other worth scores as a single coin.
    /// </summary>
    public override PlayTimeScore.Types ScoreType => coinWorth == 5 ? 
        PlayTimeScore.Types.CoinBag : 
        PlayTimeScore.Types.Coin;

    public override void OnPickUp(Character picker, Vector3 position)
    {
        GameAudio.Instance.PlayCoinSound();
        
        Level.Instance.coins.Value += coinWorth;
        // Checked after adding, so totals passing over a multiple of five without landing on it
        // get no bonus: from 3, a worth-1 coin gives 4 (none), a worth-2 coin gives 5 (bonus).
        if (Level.Instance.coins.Value % 5 == 0)
        {
            // Consumed and reset by the base OnPickUp, which must therefore run after this.
            bonus = BONUS;
        }
        
        base.OnPickUp(picker, transform.position);
        CoinCollected(coinWorth);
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
    /// Only re-evaluates when unsupported or when its own tile is the one that changed.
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
            // Falling layer with tile-based depth and order keeps the coin between the ground and
            // falling ground.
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
            pos.z = 0;
            transform.position = pos;
        }
    }
}
