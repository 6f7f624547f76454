/*
 * Tracks the vertical column spans that falling ground occupies, so callers can ask whether a grid
 * cell is free. StartFall registers a span and EndFall removes every span for that ground. A
 * lazily created singleton holds the shared list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class FallingGroundManager : MonoBehaviour {

	static FallingGroundManager _instance = null;
	List<GroundFallArea> fallAreas = new List<GroundFallArea > ();

	public static FallingGroundManager Instance {
		get {
			if (_instance == null) {
				GameObject obj = new GameObject ("_Falling Ground Manager");
				_instance = obj.AddComponent<FallingGroundManager> ();
			}
			return _instance;
		}
	}

	public static void StartFall(FallingGround ground, int x, int bottomY, int topY) {
		GroundFallArea area = new GroundFallArea ();
		area.ground = ground;
		area.x = x;
		area.bottomY = bottomY;
		area.topY = topY;
		Instance.fallAreas.Add (area);
	}

	public static void EndFall(FallingGround ground) {
		Instance.fallAreas.RemoveAll (x => x.ground == ground);
	}

	public static bool IsLocationAvailable(Coordinates c) {
		// A cell is occupied when x matches and y is in bottomY..topY inclusive. For example, the
		// span x=3, 2..5 blocks (3,5) but not (3,6).
		return !Instance.fallAreas.Any (x => x.x == c.x && x.bottomY <= c.y && x.topY >= c.y);
	}
}

public class GroundFallArea {
	public FallingGround ground;
	public int x;
	public int bottomY;
	public int topY;
}
