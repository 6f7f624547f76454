/*
 * Draws the fuse as a line through the positions of this object's transforms. After Light is
 * called, each frame moves one end point toward its neighbour, and the flame follows it. A point
 * is dropped once the end comes within 0.05 units of its neighbour. When only one point remains,
 * BurnOut swaps the flame for a burnt effect, stops the burning sound and sets IsBurnt, which
 * MapGateExplode polls.
 */
using UnityEngine;

public class MapGateExplodeFuse : MonoBehaviour
{
	private LineRenderer fuse;

	public GameObject fuseBurningPrefab;

	public GameObject fuseBurntPrefab;

	private GameObject fuseFlame;

	private DirectionalIndex index;

	private Transform[] fuseTransforms;

	private bool shouldBurn;

	private float burningSpeed = 1.5f;

	public bool IsBurnt { get; private set; }

	private void Awake()
	{
		fuse = GetComponent<LineRenderer>();
		// GetComponentsInChildren also returns this object's own transform, so the line has one
		// point per transform, including the root.
		fuseTransforms = fuse.transform.GetComponentsInChildren<Transform>();
		fuse.positionCount = fuseTransforms.Length;
		Vector3[] array = new Vector3[fuseTransforms.Length];
		for (int i = 0; i < fuseTransforms.Length; i++)
		{
			array[i] = fuseTransforms[i].position;
		}
		fuse.SetPositions(array);
		index = new DirectionalIndex(fuseTransforms.Length, Direction.Left);
		IsBurnt = false;
	}

	private void Update()
	{
		// Runs before the move step, so the burn ends once the line is down to a single point.
		if (fuse.positionCount == 1 && shouldBurn)
		{
			shouldBurn = false;
			StartCoroutine(BurnOut());
		}
		if (shouldBurn)
		{
			if (Vector2.Distance(fuse.GetPosition(index.Value), fuse.GetPosition(index.Next)) < 0.05f)
			{
				index.Iterate();
				// Lowering positionCount trims the last stored point, so the drawn line gets
				// shorter as the burn moves along.
				fuse.positionCount--;
			}
			// At 1.5 units per second and 60 frames per second, the point moves about 0.025 units
			// each frame.
			Vector3 position = Vector2.MoveTowards(fuse.GetPosition(index.Value), fuse.GetPosition(index.Next), burningSpeed * Time.deltaTime);
			fuse.SetPosition(index.Value, position);
			fuseFlame.transform.position = position;
		}
	}

	public void Light()
	{
		shouldBurn = true;
		// The flame must exist before Update runs with shouldBurn set, because Update moves
		// fuseFlame on every burning frame.
		fuseFlame = Object.Instantiate(fuseBurningPrefab, fuse.GetPosition(index.Value), Quaternion.identity);
		MapAudio.Instance.PlayLightFuse();
		MapAudio.Instance.PlayFuseBurn();
	}

	private System.Collections.IEnumerator BurnOut()
	{
		GameObject fuseBurnt = Object.Instantiate(fuseBurntPrefab, fuseTransforms[0].position, Quaternion.identity);
		MapAudio.Instance.StopFuseBurn();
		Object.Destroy(fuseFlame);
		// A realtime wait, so the 0.3 seconds are not affected by Time.timeScale.
		yield return new WaitForSecondsRealtime(0.3f);
		Object.Destroy(fuseBurnt);
		IsBurnt = true;
	}
}
