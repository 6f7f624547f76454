/*
 * A projectile that stuns the player and spawns an object at its position, unless the player is
 * celebrating, and always pierces armour.
 */
using UnityEngine;

public class StunProjectile : Projectile {

	public GameObject onPlayerObjectPrefab;
	internal override void Perform (Player c)
	{
		if (!c.isCelebrating)
		{
			c.ActivateStun();
			Instantiate(onPlayerObjectPrefab, transform.position, Quaternion.identity);
		}
		else
		{
			DestroyProjectile();
		}
	}

	internal override bool PiercesArmour {
		get {
			return true;
		}
	}
}
