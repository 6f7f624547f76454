/*
 * Builds a level's static visuals once at start: graphics for falling ground, tiled ground sprites
 * and the sky. Falling ground is grouped per column into vertical runs no taller than the tallest
 * falling prefab, and each run gets one SpecialGroundGraphics object under the level's
 * special-ground parent. The ground tiles start at the surface as two side-by-side columns and are
 * repeated downward until they pass 2 units below the deepest ground or player altitude.
 */
using System.Collections.Generic;
using UnityEngine;
using static GraphicsSet;

public class ObjectsPlacer : MonoBehaviour {
  public Transform frontGround;
  public Transform backGround;

  void Start() {
    SpawnFallingGroundGraphics();
    SpawnNormalGround();
    SpawnSkyGraphics();
  }

  private void SpawnSkyGraphics() {
    GameObject sky = Instantiate(Level.Instance.graphicsSet.aboveGroundPrefab,
                                 Level.Instance.specialGround);
    sky.transform.position = new Vector2(-1, Level.Instance.model.SurfaceAltitude + 0.5f);
  }

  private void SpawnNormalGround() {
    backGround.GetComponent<SpriteRenderer>().sprite = Level.Instance.graphicsSet.backgroundGroundSprite;
    frontGround.GetComponent<SpriteRenderer>().sprite = Level.Instance.graphicsSet.foregroundGroundSprite;

    //We use the sprite.bounds.size instead of the normal Sprite.size,
    //because the actual size of the image might be literally 2x smaller than sprite.size says
    //This might happen when the image has been compress/resized and not updated in the sprite's settings
    Vector3 originalSize = backGround.GetComponent<SpriteRenderer>().bounds.size;

    //Manual offset
    Vector3 stackPos = new Vector2(-1, Level.Instance.model.SurfaceAltitude + 0.5f);
    backGround.position = frontGround.position = stackPos;

    //Align by x and spawn another block
    GameObject secondFront = Instantiate(backGround.gameObject);
    GameObject secondBack = Instantiate(frontGround.gameObject);
    // The second tile is placed one tile width minus 0.01 to the right, so the two overlap
    // slightly and leave no seam.
    secondFront.transform.position = secondBack.transform.position =
      stackPos + new Vector3(originalSize.x - 0.01f, 0);

    //Parent them to their layers
    secondFront.transform.SetParent(backGround);
    secondBack.transform.SetParent(frontGround);

    //Simply spawn the rest of the ground accounting for some bottom padding (y < minY - 2)
    for (float y = backGround.GetComponent<SpriteRenderer>().bounds.min.y + 0.01f;
          y > Level.Instance.model.DeepestGroundOrPlayerAltitude - 2f;
          y -= originalSize.y) {
      // Rows also overlap by 0.01. The loop keeps adding rows while y, stepped down by the full
      // tile height from just below the first tile, stays above 2 units under the deepest ground
      // or player altitude.
      stackPos.y -= originalSize.y - 0.01f;
      secondFront = Instantiate(backGround.gameObject);
      secondBack = Instantiate(frontGround.gameObject);
      secondFront.transform.position = secondBack.transform.position = stackPos;

      secondFront.transform.SetParent(backGround.transform.parent);
      secondBack.transform.SetParent(frontGround.transform.parent);
    }
  }

  private void SpawnFallingGroundGraphics() {
    List<SpecialGroundCounter> specialBlocks = new List<SpecialGroundCounter>();

    SpecialGroundCounter curr = null;

    for (int i = 0; i < Level.level.Length; i++) {
      int j = 0;
      var currGround = Level.level[i].First;
      while (currGround != null) {
        // j walks rows upward from 0, while the list node only advances when it matches row j, so
        // a missing row reads as None and closes any open run.
        var type = currGround.Value.Location.y == j ? currGround.Value.Type : GroundType.None;

        if (curr == null) {
          if (type == GroundType.Falling) {
            curr = new SpecialGroundCounter(type, currGround.Value);
          }
        } else {
          if (type == GroundType.Falling) {
            // A run is split at MaxHeight: with a tallest falling prefab of height 2, falling rows
            // 3, 4 and 5 become one block of rows 3 and 4 and another of row 5.
            if (curr.type == type && curr.height < MaxHeight(curr.type)) {
              curr.restOfGround.Add(currGround.Value);
              curr.height++;
            } else {
              specialBlocks.Add(curr);
              curr = new SpecialGroundCounter(type, currGround.Value);
            }
          } else {
            specialBlocks.Add(curr);
            curr = null;
          }
        }

        if (currGround.Value.Location.y == j) {
          currGround = currGround.Next;
        }
        j++;
      }

      if (curr != null) {
        specialBlocks.Add(curr);
        curr = null;
      }
    }

    // A block still open at the end of a column is added when that column ends, so blocks never
    // continue into the next column.
    if (curr != null) {
      specialBlocks.Add(curr);
    }

    GraphicsSet graphics = Level.Instance.graphicsSet;
    foreach (SpecialGroundCounter block in specialBlocks) {
      GameObject obj = new GameObject("specialGroundGraphics", typeof(SpecialGroundGraphics));
      GameObject prefab = null;

      switch (block.type) {
        case GroundType.Falling:
          prefab = graphics.GetRandomPrefab(graphics.fallingGroundObjects, block.height);
          break;
      }

      SpecialGroundGraphics specGnd = obj.GetComponent<SpecialGroundGraphics>();
      // Only Falling blocks are ever created, so the last argument is true here.
      specGnd.Initialize(prefab, block.bottom, block.restOfGround, block.type != GroundType.Undestructable);
      obj.transform.parent = Level.Instance.specialGround;
    }
  }

  /// <summary>
  /// Undestructable caps at 1, Falling at the greatest height among the falling prefabs but never
  /// below 1, and any other type at 0.
  /// </summary>
  private int MaxHeight(GroundType type) {
    switch (type) {
      case GroundType.Undestructable: return 1;
      case GroundType.Falling:
        int max = 1;
        foreach (FallingGroundPrefab falling in Level.Instance.graphicsSet.fallingGroundObjects) {
          if (falling.height > max) {
            max = falling.height;
          }
        }
        return max;
      default: return 0;
    }
  }

  /// <summary>
  /// Holds one vertical run: bottom is its first ground, restOfGround holds those stacked above it,
  /// and height counts both.
  /// </summary>
  class SpecialGroundCounter {
    public GroundType type;
    public int height;
    public Ground bottom;
    public List<Ground> restOfGround = new List<Ground>();

    public SpecialGroundCounter(GroundType type, Ground ground) {
      this.type = type;
      height = 1;
      bottom = ground;
    }
  }
}
