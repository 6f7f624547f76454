/*
 * Fires the "exaust" trigger on this object's Animator at random intervals of 8–15 seconds by
 * default. The public SpawnRing places a smoke ring effect above the object and removes it four
 * seconds later.
 */
using UnityEngine;

public class GoldmineSmokeRing : MonoBehaviour
{
	public GameObject effectPrefab;

	[Header("Settings")]
	public float minInterval = 8f;

	public float maxInterval = 15f;

	private float triggerNext;

	private Animator anim;

	private void Awake()
	{
		anim = GetComponent<Animator>();
	}

	private void Start()
	{
		triggerNext = Time.time + Random.Range(minInterval, maxInterval);
	}

	private void FixedUpdate()
	{
		if (Time.time > triggerNext)
		{
			triggerNext = Time.time + Random.Range(minInterval, maxInterval);
			anim.SetTrigger("exaust");
		}
	}

	public void SpawnRing()
	{
		// Converting to Vector2 drops z, so the ring is placed at z = 0 and 1.2 units above this
		// object.
		Vector2 vector = base.transform.position;
		// The prefab's own rotation is used instead of the identity rotation.
		GameObject obj = Object.Instantiate(effectPrefab, base.transform.position, effectPrefab.transform.rotation);
		obj.transform.position = new Vector2(vector.x, vector.y + 1.2f);
		obj.transform.localScale *= 1.5f;
		Object.Destroy(obj, 4f);
	}
}
