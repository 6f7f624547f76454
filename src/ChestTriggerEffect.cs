/*
 * Plays a one-time pickup when a grounded player enters the area, triggering the chest and player
 * celebration animations.
 */
using UnityEngine;

public class ChestTriggerEffect : MonoBehaviour, IAreaEffect {

	public Animator anim;

	bool hasBeenPickedUp;

	public void OnAreaEnter (Character c)
	{
		if (c is Player && !hasBeenPickedUp) {
			Player player = c as Player;
			if (player.IsGrounded) {
				// Set first, so later entries do nothing.
				hasBeenPickedUp = true;
				anim.SetTrigger ("pickedup");
				player.mainAnimator.SetTrigger ("celebrate");
				player.mainAnimator.SetBool ("pickup", true);
			}
		}
	}

	public void OnAreaExit (Character c)
	{
		
	}
}
