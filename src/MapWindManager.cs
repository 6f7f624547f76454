/*
 * At random intervals, fires the "blow" trigger on one randomly chosen animator in the winds
 * array.
 */
using UnityEngine;

public class MapWindManager : MonoBehaviour
{
	[Header("Settings")]
	public float minInterval = 8f;

	public float maxInterval = 15f;

	public Animator[] winds;

	private float triggerNext;

	private void Start()
	{
		triggerNext = Time.time + Random.Range(minInterval, maxInterval);
	}

	private void FixedUpdate()
	{
		if (Time.time > triggerNext)
		{
			triggerNext = Time.time + Random.Range(minInterval, maxInterval);
			// The integer Random.Range excludes its upper bound, so every index from 0 to Length-1
			// can be chosen.
			winds[Random.Range(0, winds.Length)].SetTrigger("blow");
		}
	}
}
