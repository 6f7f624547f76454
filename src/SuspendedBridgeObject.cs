/*
 * Drives a breakable suspended bridge. Ground and other objects entering its trigger get their
 * follow component pointed at this bridge, and falling ground pieces record their positions.
 * SetupBreak starts the whole-bridge break animation for brokenTile. Break then plays the rope and
 * plank animations, fires OnBreak and unsubscribes its handlers, and destroys the intact bridge.
 * It also spawns shrinking effects at the recorded positions and removes its collider and this
 * component.
 */
using UnityEngine;



public class SuspendedBridgeObject : MonoBehaviour {

    [Header("Components")]
    public Animator whole;
	public Animator ropes;
	public Animator planks;
	public GameObject anchorStart;
	public GameObject anchorEnd;

	[Header("Destroy Effect")]
	public GameObject destroyEffectPrefab;
	public float effectSize;
	public float effectYOffset;

	[Header("Follow")]
	public Transform[] transformPoints;

	public delegate void SuspendedBridgeBreak();
	public event SuspendedBridgeBreak OnBreak;

	internal int stackWeight;
	internal SuspendedBridgeGround ground;
    /// <summary>
    /// brokenTile stays -1 until a tile index is assigned, so any value of 0 or more means a break
    /// is under way.
    /// </summary>
    internal bool IsBreaking => brokenTile >= 0;
    internal bool IsBroken;

    private System.Collections.Generic.List<Vector2> destroyPositions = new System.Collections.Generic.List<Vector2>();

    internal int brokenTile = -1;

    internal void SetupBreak() {
        whole.SetInteger("tile", brokenTile);
        whole.SetTrigger("break");
    }

    internal void Break() {
        ropes.gameObject.SetActive(true);
        ropes.SetInteger("tile", brokenTile);
        ropes.SetTrigger("break");

        planks.gameObject.SetActive(true);
        planks.SetBool("destroy", true);
        planks.SetInteger("tile", brokenTile);
        planks.SetTrigger("break");

        GameAudio.Instance.PlayWoodShatter();

        if (OnBreak != null) {
		    OnBreak();
			// Handlers are removed after the call, so the event fires once and keeps no
			// subscribers afterwards.
			var delegates = OnBreak.GetInvocationList();
			foreach (var dele in delegates) {
				if (dele != null) OnBreak -= dele as SuspendedBridgeBreak;
			}
		}
		IsBroken = true;
		Destroy(whole.gameObject);

		// Each effect is 0.7 times the size of the one before. With effectSize 1 and three
		// positions, the sizes are 1, 0.7 and 0.49, and effectSize is left shrunk.
		foreach (var destroyPos in destroyPositions) {
			var effectObj = Instantiate(destroyEffectPrefab, new Vector2(destroyPos.x, destroyPos.y + effectYOffset), Quaternion.identity);
			effectObj.transform.localScale *= effectSize;
			Destroy(effectObj, 1);
			effectSize *= 0.7f;
		}

		Destroy(GetComponent<BoxCollider2D>());
		// Removing the collider and this component stops any further trigger handling. OnDestroy
		// then clears any handlers that remain.
		Destroy(this);
	}

    private void OnTriggerEnter2D(Collider2D f) {
		var followScript = f.gameObject.GetComponentInChildren<SuspendedBridgeFollow>();

		if (f.CompareTag("Ground")) {
			var ground = f.GetComponent<MovingGround>();
			// Rolling ground uses its onBridge follower, and if its VerticalSpeed is positive its
			// rolling is stopped. Any other Ground-tagged object is cast to FallingGround, and its
			// position is saved for the break effects.
			var rollingGround = ground as RollingGround;
			if (rollingGround != null) {
                followScript = rollingGround.onBridge;

				if (ground.VerticalSpeed > 0) {
					var rollingOnBridge = followScript as RollingGroundOnBridge;
					rollingOnBridge.continueRolling = false;
				}
            } else {
				var fallingGround = ground as FallingGround;
				followScript = fallingGround.onBridge;

				destroyPositions.Add(f.transform.position);
			}
		}
		if (followScript != null) {
            followScript.bridge = this;
			followScript.enabled = true;
		}
	}

	internal void SwaySpeedUp(float amount = 2f) {
		// Both sway methods adjust the current value, so a speed-up and a slow-down with equal
		// amounts cancel out.
		float speed = whole.GetFloat("speed");
		whole.SetFloat("speed", speed + amount);
	}

	internal void SwaySlowDown(float amount = 2f) {
		float speed = whole.GetFloat("speed");
		whole.SetFloat("speed", speed - amount);
	}

    private void OnDestroy() {
        if (OnBreak != null) {
		    var delegates = OnBreak.GetInvocationList();
			foreach (var dele in delegates) {
				if (dele != null) OnBreak -= dele as SuspendedBridgeBreak;
			}
		}
    }
} 
