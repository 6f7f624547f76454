using UnityEngine;

public class DeactivateIfCurrentAreaUnlocked : MonoBehaviour
{
	/// <summary>
	/// Same check as the activate variant but it sets the object active when the area is locked.
	/// </summary>
	private void Awake()
	{
		if (!GetComponentInParent<MapArea>().IsUnlocked)
		{
			gameObject.SetActive(true);
		}
	}
}
