/*
 * A pickup that, when the player enters its area, plays a press sound, starts its "activate"
 * animation and, half a second later, explodes each Dynamite whose Location equals the position
 * stored in its model. Initialize must run before Start, because Start looks up the ground under
 * _location. It also listens for level changes so that its child renderers switch between the
 * falling and the standing sorting layers as the ground under it appears or disappears.
 */
using System;
using UnityEngine;

public class Detonator : PickUpItem
{
    private Coordinates dynamitePosition;
    public GameObject explosionEffect;
    public SpriteRenderer box, handle;

    private Ground _myGround;
    private Coordinates _location;
    private SpriteRenderer[] _renderers;
    
    // Start is called before the first frame update
    void Start()
    {
        // Both parts get their sprites from the shared lookup by spawnable type, not from
        // GraphicsSprite.
        box.sprite = ActiveObject.GetSpriteByType(SpawnableObjectType.DetonatorBox);
        handle.sprite = ActiveObject.GetSpriteByType(SpawnableObjectType.DetonatorHandle);

        _myGround = Level.Ground(_location);

        // Only renderers under the first child are collected, and their order sets the
        // sortingOrder offsets in UpdateLayerOrder.
        _renderers = transform.GetChild(0).GetComponentsInChildren<SpriteRenderer>();
        
        // Subscribe to Level.OnLevelChange event.
        Level.Instance.OnLevelChange.AddListener(LevelChanged);

        UpdateLayerOrder();
    }

    void OnDestroy()
    {
        // Level.Instance can already be gone while the scene is torn down, so removing the
        // listener is skipped then.
        if (Level.Instance != null)
        {
            Level.Instance.OnLevelChange.RemoveListener(LevelChanged);
        }
    }

    /// <summary>
    /// Unlike the base, the object is kept alive for 2 s so the activate animation can play before
    /// it is destroyed.
    /// </summary>
    public override void OnAreaEnter(Character c)
    {
        if (CanPickUp(c))
        {
            OnPickUp(c, transform.position);
            GetComponent<Animator>().SetTrigger("activate");
            Destroy(gameObject, 2f);
        }
    }
    public override void OnPickUp(Character picker, Vector3 position)
    {
        GameAudio.Instance.PlayDetonatorPress();
        base.OnPickUp(picker, position);
        // Called by method name, so renaming Detonate breaks this call without any compile error.
        Invoke("Detonate", 0.5f);
    }

    public void Detonate()
    {
        
        // Every Dynamite in the scene is scanned, so all sticks sharing the stored location
        // explode.
        Dynamite[] dynamiteList = FindObjectsOfType<Dynamite>();
        for (int i = 0; i < dynamiteList.Length; i++)
        {
            if (dynamiteList[i].Location == dynamitePosition)
            {
                dynamiteList[i].Explode();
                Vector2 pos = dynamiteList[i].Location.ToPos();
                // The effect is placed one unit below the dynamite and destroyed after 2 s.
                Destroy(Instantiate(explosionEffect, new Vector2(pos.x, pos.y-1f), Quaternion.identity), 2f);
            }
        }
    }

    public override void Initialize(Model.Object myModel)
    {
        base.Initialize(myModel);
        
        // Expects a Model.Detonator; for any other model type the cast yields null and the next
        // line throws.
        Model.Detonator detonatorModel = myModel as Model.Detonator;
        dynamitePosition = detonatorModel.dynamitePos;
        _location = myModel.location;
    }
    
    void UpdateLayerOrder()
    {
        if (_myGround == null) // Somewhere in the air, free falling down.
        {
            for (int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].sortingLayerName = "Falling Ground Layer";
                var pos = transform.position;
                pos.z = _location.LayerZValue;
                transform.position = pos;
                // Earlier renderers draw in front: with 2 renderers and a base order of 10, index
                // 0 gets 12 and index 1 gets 11.
                _renderers[i].sortingOrder = Ground.CalculateSortingLayerOrder(new Coordinates(pos)) + _renderers.Length - i;
            }
        }
        else
        {
            foreach (var rndrr in _renderers)
            {
                rndrr.sortingLayerName = "Behind Player";
                var pos = transform.position;
                pos.z = 0;
                transform.position = pos;
            }
        }
    }

    private void LevelChanged(Ground g, DigInitiator initiator)
    {
        // The ground is looked up again when none was found before or when the changed ground is
        // the one under this object.
        if (_myGround == null || g == _myGround)
        {
            _myGround = Level.Ground(_location);
            UpdateLayerOrder();
        }
    }
}
