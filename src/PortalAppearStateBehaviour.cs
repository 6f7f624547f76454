/*
 * On state entry, stops every particle system under the portal and reactivates the teleporting
 * character. On exit, it destroys the portal object.
 */
using UnityEngine;

public class PortalAppearStateBehaviour : StateMachineBehaviour {
	public Character teleportingCharacter;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		ParticleSystem[] ps = animator.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in ps) p.Stop();

		if(teleportingCharacter != null) {
			teleportingCharacter.gameObject.SetActive(true);

			if(teleportingCharacter is Player) {
				Player local = teleportingCharacter as Player;
				// A player carrying a hammer gets animator layer 1 at full weight when it
				// reappears.
				if(local.Carrying.ItemIs(Accessory.Type.Hammer)) local.mainAnimator.SetLayerWeight(1, 1);
			}
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Destroy(animator.gameObject);
	}
}
