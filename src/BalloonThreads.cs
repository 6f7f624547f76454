/*
 * Draws each balloon thread as a straight two-point line from a shared anchor to the thread's own
 * position. Both ends are pushed back by zOffset on z. Endpoints and sorting order are refreshed
 * every frame so the threads follow moving balloons.
 */
using UnityEngine;

public class BalloonThreads : MonoBehaviour
{
	public Transform anchor;
	public LineRenderer[] balloonThreads;
	public Material material;
	/// <summary>
	/// Written to each thread's RendererSortingLayer in Start and again every Update. Each
	/// LineRenderer needs that component.
	/// </summary>
	public int layerOrder = -3;
	
	float width = 0.02f;
	float zOffset = 5f;

	void Start ()
	{
		foreach (var thread in balloonThreads)
		{
			thread.positionCount = 2;
			thread.material = material;
			thread.startWidth = width;
			thread.endWidth = width;
			
			thread.SetPosition(0, AnchorPosition);
			thread.SetPosition(1, InsertionPosition(thread.transform.position));
			thread.GetComponent<RendererSortingLayer>().layerOrder = layerOrder;
		}
	}
	
	void Update ()
	{
		foreach (var thread in balloonThreads)
		{
			var pos = anchor.position;
			pos.z += zOffset;
			
			thread.SetPosition(0, AnchorPosition);
			thread.SetPosition(1, InsertionPosition(thread.transform.position));
			thread.GetComponent<RendererSortingLayer>().layerOrder = layerOrder;
		}
	}

	Vector3 AnchorPosition
	{
		get 
		{
			var position = anchor.position;
			position.z += zOffset;
			return position;
		}
	}

	Vector3 InsertionPosition(Vector3 p)
	{
		p.z += zOffset;
		return p;
	}
}
