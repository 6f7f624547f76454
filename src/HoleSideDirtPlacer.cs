/*
 * Places dirt sprites along the edges of holes in the level grid, recomputing everything at start
 * and on each level change. Only Regular and Cracked ground counts as solid here; empty cells and
 * every other type count as hole. Side dirt marks where each hole run starts in a row, and floor
 * dirt marks each hole's bottom in a column. Both kinds are pooled: the lists grow to the needed
 * count, used entries are moved and activated, and the rest are deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoleSideDirtPlacer : MonoBehaviour {
  readonly List<GroundType> GROUNDS_WITH_DIRT = new List<GroundType> { GroundType.Regular, GroundType.Cracked };
  readonly List<GroundType> GROUNDS_LIKE_HOLE = new List<GroundType> { GroundType.Rolling };

  Sprite sideDirtSprite;
  Sprite[] floorDirtSprites;

  public GameObject holeDirtPrefab;
  public Transform holeSideDirtParent;

  List<Transform> sideDirt = new List<Transform>();
  List<Transform> floorDirt = new List<Transform>();

  void Start() {
    Level.Instance.OnLevelChange.AddListener(OnLevelChange);
    sideDirtSprite = Level.Instance.graphicsSet.sideDirtSprite;
    floorDirtSprites = Level.Instance.graphicsSet.floorDirtSprites;
    OnLevelChange(null, DigInitiator.Player);
  }

  void PlaceHoleSideDirt() {
    List<Coordinates> sideDirtCoords = new List<Coordinates>();

    for (int j = 0; j <= Level.Instance.model.SurfaceAltitude; j++) {
      bool seeingHole = false;

      for (int i = 0; i < Level.level.Length; i++) {
        Ground g = Level.Ground(i, j);

        // In row j, a coordinate is recorded at the first hole cell after solid ground or the left
        // edge, so a row of solid, solid, hole, hole, solid, hole yields columns 2 and 5.
        if (seeingHole) {
          if (g != null && GROUNDS_WITH_DIRT.Contains(g.Type)) {
            seeingHole = false;
          }
        } else {
          if (g == null || !GROUNDS_WITH_DIRT.Contains(g.Type)) {
            seeingHole = true;
            sideDirtCoords.Add(new Coordinates(i, j));
          }
        }
      }
    }

    while (sideDirt.Count < sideDirtCoords.Count) {
      GameObject newDirt = Instantiate(holeDirtPrefab);
      newDirt.transform.parent = holeSideDirtParent;
      newDirt.GetComponent<SpriteRenderer>().sprite = sideDirtSprite;
      sideDirt.Add(newDirt.transform);
    }

    for (int i = 0; i < sideDirt.Count; i++) {
      if (i < sideDirtCoords.Count) {
        sideDirt[i].gameObject.SetActive(true);
        sideDirt[i].transform.position = sideDirtCoords[i].ToPos() - new Vector3(0.55f, 0);
      } else {
        sideDirt[i].gameObject.SetActive(false);
      }
    }
  }

  void PlaceHoleFloorDirt() {
    List<Coordinates> floorDirtCoords = new List<Coordinates>();

    for (int i = 0; i < Level.level.Length; i++) {
      bool prevHole = false;

      int j = Level.Instance.model.SurfaceAltitude;
      // The column's grounds are walked from Last backward in step with j falling from the
      // surface, so hasGround is true only when the current node sits at row j.
      var currGround = Level.level[i].Last;
      while (j >= 0) {
        bool hasGround = currGround != null && currGround.Value.Location.y == j;

        if (prevHole) {
          if (hasGround && GROUNDS_WITH_DIRT.Contains(currGround.Value.Type)) {
            prevHole = false;
            if (GROUNDS_WITH_DIRT.Contains(currGround.Value.Type)) {
              // j + 1 is the lowest hole cell above the solid ground just reached; solid rows 0 to
              // 2 under hole rows 3 to 5 give (i, 3).
              floorDirtCoords.Add(new Coordinates(i, j + 1));
            }
          }
        } else {
          if (!hasGround || (currGround != null && !GROUNDS_WITH_DIRT.Contains(currGround.Value.Type))) {
            prevHole = true;
          }
        }

        if (hasGround) {
          currGround = currGround.Previous;
        }
        j--;
      }

      if (prevHole) {
        floorDirtCoords.Add(new Coordinates(i, 0));
      }
    }

    while (floorDirt.Count < floorDirtCoords.Count) {
      GameObject newDirt = Instantiate(holeDirtPrefab);
      newDirt.transform.parent = holeSideDirtParent;
      SpriteRenderer sr = newDirt.GetComponent<SpriteRenderer>();
      // Floor dirt uses the same prefab as side dirt, so raising its sorting order draws it above
      // the side pieces.
      sr.sortingOrder++;
      floorDirt.Add(newDirt.transform);
    }

    for (int i = 0; i < floorDirt.Count; i++) {
      if (i < floorDirtCoords.Count) {
        floorDirt[i].gameObject.SetActive(true);
        floorDirt[i].transform.position = floorDirtCoords[i].ToPos() - new Vector3(0, 0.45f);
        floorDirt[i].GetComponent<SpriteRenderer>().sprite = GetGroundDirtSprite(floorDirtCoords[i]);
      } else {
        floorDirt[i].gameObject.SetActive(false);
      }
    }
  }

  void OnLevelChange(Ground g, DigInitiator initiator) {
    PlaceHoleSideDirt();
    PlaceHoleFloorDirt();
  }

  Sprite GetGroundDirtSprite(Coordinates c) {
    // Adding 1 when the cell below-left is not solid and 2 when the cell below-right is not gives
    // an index from 0 to 3. At x 0, in the last column or at y 0, the matching amounts are not
    // added.
    int floorDirtIndex = 0;

    if (c.x > 0) {
      Ground g = Level.Ground(c.x - 1, c.y - 1);
      if (c.y > 0) {
        if (Level.Ground(c.x - 1, c.y - 1) == null || !GROUNDS_WITH_DIRT.Contains(g.Type)) {
          floorDirtIndex += 1;
        }
      }
    }

    if (c.x < Level.level.Length - 1) {
      Ground g = Level.Ground(c.x + 1, c.y - 1);
      if (c.y > 0) {
        if (g == null || !GROUNDS_WITH_DIRT.Contains(g.Type)) {
          floorDirtIndex += 2;
        }
      }
    }

    return floorDirtSprites[floorDirtIndex];
  }
}
