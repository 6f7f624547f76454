using UnityEngine;

public class MapChangeObjectZPosition : StateMachineBehaviour {
	public int hotspotIndex;
	public int z;

	private Transform player;
    private Transform hotspot;
    private bool hotspotToLeft;
    private bool applied;

    /// <summary>
    /// Records which side of the gate hotspot the character starts on.
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        player = MapAnimator.instance.mapCharacter;
        hotspot = MapArea.Active.areaGate.hotspots.hotspot;

        hotspotToLeft = player.position.x > hotspot.position.x ? true : false;
        applied = false;
    }

    /// <summary>
    /// Fires once the character is within 0.1 units of the hotspot, coming from its starting side.
    /// With the hotspot at 5 and the start at 8, this holds from x 5.1 down. The object then moves
    /// z units toward the camera and "static" is set. This is checked on every update, but applied
    /// only once per state entry.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (!applied && ((hotspotToLeft && (player.position.x - 0.1 <= hotspot.position.x)) || (!hotspotToLeft && player.position.x + 0.1 >= hotspot.position.x))) {
            applied = true;
            Vector3 tmp = animator.transform.position;
			tmp.z -= z;
			animator.transform.position = tmp;
			animator.SetTrigger("static");
		}
	}
}
