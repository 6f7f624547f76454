/*
 * Adds scaled frame time while running. Run and Stop toggle counting, and it starts paused. The
 * first instance becomes the static Instance.
 */
using UnityEngine;

public class UnityStopwatch : MonoBehaviour
{
	public static UnityStopwatch Instance { get; set;}
	public float Elapsed { get; set; }

	private bool _isPaused = true;

	private void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}

		Elapsed = 0;
	}

	private void LateUpdate()
	{
		if(!_isPaused)
		{
			Elapsed += Time.deltaTime;
		}
	}

	public void Run()
	{
		_isPaused = false;
	}

	public void Stop()
	{
		_isPaused = true;
	}
}
