/*
 * Map object that clears dynamite ground and kills enemies within a Manhattan range when exploded,
 * then removes itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Dynamite : ActiveObject {

	private void Start() {
		GetComponent<SpriteRenderer>().sprite = GraphicsSprite;
	}

	public Coordinates Location { get; private set; }
    public int Range { get; private set; }

    /// <summary>
    /// Expects a Model.Dynamite. With any other model the cast yields null and reading range
    /// throws.
    /// </summary>
    public override void Initialize(Model.Object myModel)
    {
        base.Initialize(myModel);
		Location = myModel.location;
        var dyn = myModel as Model.Dynamite;
        Range = dyn.range;
    }

	/// <summary>
	/// Ground is gathered first and dug afterwards. The scan covers columns 0 to 5 and rows from
	/// max(y-5, 0) up to y+4. Example: at (2,3) with Range 1, it digs dynamite ground at (2,2),
	/// (1,3), (2,3), (3,3) and (2,4).
	/// </summary>
	public void Explode()
	{
		List<Ground> list = new List<Ground>();
		int min = Mathf.Max(Location.y - 5, 0);
		while (min < Location.y + 5)
		{
			for (int i = 0; i < 6; i++)
			{
				Coordinates coordinates = new Coordinates(i, min);
				if (Mathf.Abs(coordinates.x - Location.x) + Mathf.Abs(coordinates.y - Location.y) <= Range)
				{
					Ground ground = Level.Ground(coordinates);
					if (null != ground && ground.Type == GroundType.Dynamite)
					{
						list.Add(ground);
					}
				}
			}
			min++;
		}
		for (int j = 0; j < list.Count; j++)
		{
			Level.DigOut(list[j], DigInitiator.Player);
		}
		// Enemies are matched by the same Manhattan distance as the ground tiles and killed with
		// the fire death type.
		Enemy[] array = FindObjectsOfType<Enemy>();
		foreach (Enemy enemy in array)
		{
			if (Mathf.Abs(enemy.Location.x - Location.x) + Mathf.Abs(enemy.Location.y - Location.y) <= Range)
			{
				enemy.OnDeath(DeathType.Fire);
			}
		}
		GameAudio.Instance.PlayDynamiteExplosion();
		Object.Destroy(base.gameObject);

	}

}
