using UnityEngine;

public class DeactivateIfCurrentAreaUnlocked : MonoBehaviour
{
	/// <summary>
	/// Same check as the activate variant, the other way round: the object is deactivated when the area is unlocked.
	/// </summary>
	private void Awake()
	{
		if (!GetComponentInParent<MapArea>().IsUnlocked)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
