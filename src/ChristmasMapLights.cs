/*
 * Keeps exactly one child light group lit at a time and switches to another group after a random
 * delay. The groups are the direct children, collected once in Start, and the timer is checked on
 * each physics step.
 */
using UnityEngine;

public class ChristmasMapLights : MonoBehaviour
{
	public float minInterval = 3f;

	public float maxInterval = 5f;

	private GameObject[] lightGroups;

	private float triggerNext;

	private GameObject oldActiveLights;

	private GameObject activeLights;

	private void Start()
	{
		lightGroups = new GameObject[base.transform.childCount];
		for (int i = 0; i < lightGroups.Length; i++)
		{
			lightGroups[i] = base.transform.GetChild(i).gameObject;
		}
		// The float overload of Random.Range includes both ends, so with the defaults the delay is
		// between 3 and 5 seconds.
		triggerNext = Time.time + Random.Range(minInterval, maxInterval);
		activeLights = lightGroups[Random.Range(0, lightGroups.Length)];
		activeLights.SetActive(true);
	}

	private void FixedUpdate()
	{
		if (Time.time > triggerNext)
		{
			// The previous group is switched off before the redraw, so only one group is lit after
			// the swap.
			oldActiveLights = activeLights;
			oldActiveLights.SetActive(false);
			// Redraws until a different group is picked; with only one child group that group
			// is kept.
			for (activeLights = lightGroups[Random.Range(0, lightGroups.Length)]; activeLights == oldActiveLights && lightGroups.Length > 1; activeLights = lightGroups[Random.Range(0, lightGroups.Length)])
			{
			}
			activeLights.SetActive(true);
			// The next delay starts from when this swap happened, not from the previous deadline.
			triggerNext = Time.time + Random.Range(minInterval, maxInterval);
		}
	}
}
