/*
 * At random intervals, spawns a shrunken effect at one randomly chosen nugget position and
 * destroys it after a fixed lifespan.
 */
using UnityEngine;

public class GoldmineNuggets : MonoBehaviour
{
	public GameObject effectPrefab;

	public Transform[] nuggetPositions;

	[Header("Settings")]
	public float minInterval = 8f;

	public float maxInterval = 15f;

	public float scalar = 0.05f;

	public float lifeSpan = 2f;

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
			// The integer overload of Random.Range excludes its upper bound, so any nugget
			// position from index 0 to Length-1 can be picked.
			GameObject obj = Object.Instantiate(effectPrefab, nuggetPositions[Random.Range(0, nuggetPositions.Length)].position, Quaternion.identity);
			// The prefab's own scale is multiplied, so the default of 0.05 makes the effect one
			// twentieth of its authored size.
			obj.transform.localScale *= scalar;
			Object.Destroy(obj, lifeSpan);
		}
	}
}
