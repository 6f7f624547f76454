/*
 * After unlockInitiated is set, lights the fuse once and then polls it every frame. When the fuse
 * reports that it has burnt out, the gate's "unlock" trigger is fired.
 */
using UnityEngine;

public class MapGateExplode : MonoBehaviour
{
	public Animator gateAnimator;

	public MapGateExplodeFuse fuse;

	internal bool unlockInitiated;

	private float fuseLightDelay;

	private bool fuseIsBurning;

	private bool gateIsExploding;

	private void Update()
	{
		if (!unlockInitiated)
		{
			return;
		}
		fuseLightDelay += Time.deltaTime;
		if (!fuseIsBurning)
		{
			fuseIsBurning = true;
			fuse.Light();
		}
		if (fuse.IsBurnt)
		{
			// Clearing the flag stops the updates, so the trigger fires only once.
			unlockInitiated = false;
			gateAnimator.SetTrigger("unlock");
		}
	}
}
