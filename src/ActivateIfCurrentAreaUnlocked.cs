/*
 * Disables this object on wake whenever its parent map area is still locked.
 */
using UnityEngine;

public class ActivateIfCurrentAreaUnlocked : MonoBehaviour
{
	private void Awake()
	{
		if (!GetComponentInParent<MapArea>().IsUnlocked)
		{
			gameObject.SetActive(false);
		}
	}
}
