/*
 * Animates a LineRenderer fuse burning along its points once Light is called. Awake builds the
 * line from this object's transform and all of its children. While burning, Update moves the
 * current point toward the next one and drops a point each time the gap closes. When one point
 * remains, BurnOut swaps the flame for a burnt effect, waits 0.3 real seconds and sets IsBurnt.
 */
using System.Collections;
using UnityEngine;

public class GoldmineGateFuse : MonoBehaviour {
  LineRenderer fuse;

  public GameObject fuseBurningPrefab;
  public GameObject fuseBurntPrefab;
  GameObject fuseFlame;
  DirectionalIndex index;
  Transform[] fuseTransforms;
  bool shouldBurn;

  float burningSpeed = 1.5f;

  public bool IsBurnt { get; private set; }

  private void Awake() {
    fuse = GetComponent<LineRenderer>();

    // GetComponentsInChildren includes this object's own transform as the first element, so it
    // supplies the first line point.
    fuseTransforms = fuse.transform.GetComponentsInChildren<Transform>();
    fuse.positionCount = fuseTransforms.Length;

    Vector3[] positions = new Vector3[fuseTransforms.Length];
    for (int i = 0; i < fuseTransforms.Length; i++) {
      positions[i] = fuseTransforms[i].position;
    }

    fuse.SetPositions(positions);

    index = new DirectionalIndex(fuseTransforms.Length, Direction.Left);

    IsBurnt = false;
  }

  // Update is called once per frame
  void Update() {
    if (fuse.positionCount == 1 && shouldBurn) {
      shouldBurn = false;
      StartCoroutine(BurnOut());
    }

    if (shouldBurn) {
      // Vector2.Distance ignores z. A gap under 0.05 units counts as reached.
      if (Vector2.Distance(fuse.GetPosition(index.Value), fuse.GetPosition(index.Next)) < 0.05f) {
        index.Iterate();
        // Reducing positionCount removes the line's last point. When it reaches 1, the next Update
        // starts BurnOut.
        fuse.positionCount--;
      }

      // At 1.5 units per second and 60 fps, the point moves about 0.025 units per frame. Scaled
      // time applies here.
      Vector3 newPosition = Vector2.MoveTowards(fuse.GetPosition(index.Value), fuse.GetPosition(index.Next), burningSpeed * Time.deltaTime);
      fuse.SetPosition(index.Value, newPosition);

      fuseFlame.transform.position = newPosition;
    }
  }

  public void Light() {
    shouldBurn = true;
    fuseFlame = Instantiate(fuseBurningPrefab, fuse.GetPosition(index.Value), Quaternion.identity);
    MapAudio.Instance.PlayLightFuse();
    MapAudio.Instance.PlayFuseBurn();
  }

  IEnumerator BurnOut() {
    GameObject fuseBurnt = Instantiate(fuseBurntPrefab, fuseTransforms[0].position, Quaternion.identity);
    MapAudio.Instance.StopFuseBurn();

    Destroy(fuseFlame);
    // WaitForSecondsRealtime ignores Time.timeScale, so this delay also ends while the game is
    // paused.
    yield return new WaitForSecondsRealtime(0.3f);
    Destroy(fuseBurnt);

    IsBurnt = true;
  }
}
