/*
 * Drives the firefly's animators: a scale-up trigger on the body and a shared on/off movement
 * switch.
 */
using UnityEngine;

public class ChampaFirefly : MonoBehaviour
{
	public Transform pedestal;

	public Animator animUpDown;

	public Animator anim8Figure;

	public Animator animBody;

	public void TriggerUnlockAnimation()
	{
		animBody.SetTrigger("scaleUp");
	}

	public void ToggleMovement(bool enable)
	{
		// Both movement animators get the same flag, with "static" true meaning stopped.
		anim8Figure.SetBool("static", !enable);
		animUpDown.SetBool("static", !enable);
	}
}
