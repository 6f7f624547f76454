/*
 * Draws the unstable-ground sprite over each cracked ground cell of the current level, and removes
 * that overlay when the cell changes. Awake builds one template object with a SpriteRenderer on
 * the falling-ground sorting layer. Start clones it once per cracked cell and keeps each clone
 * with its coordinates. OnLevelChange later finds a clone by those coordinates to destroy it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class LCGameFrontGroundSprites : MonoBehaviour {
    public class FrontSprite {
        public GameObject go;
        public Coordinates Location;

        public FrontSprite(GameObject go, Coordinates coordinates) {
            this.go = go;
            this.Location = coordinates;
        }
    }

    public Sprite unstableGround;

    public List<FrontSprite> unstableGroundSprites = new List<FrontSprite>();
    GameObject frontPrefab;

    public Transform frontImagesParent;

    private void Awake() {
        frontImagesParent = new GameObject("LC Front Images Parent").transform;

        // The template itself stays in the scene under the parent, and its clones copy its sprite
        // and sorting layer.
        frontPrefab = new GameObject("Unstable Ground Front");
        SpriteRenderer sr = frontPrefab.AddComponent<SpriteRenderer>();
        sr.sprite = unstableGround;
        frontPrefab.transform.position = Camera.main.ScreenToWorldPoint(new Vector2(0, 0) * -100);
        sr.transform.SetParent(frontImagesParent);
        sr.sortingLayerName = "Falling Ground Layer";
    }

    // Start is called before the first frame update
    void Start() {
        foreach (var item in Level.Instance.model.ground) {
            if (item.Type == GroundType.Cracked) {
                unstableGroundSprites.Add(new FrontSprite(Instantiate(frontPrefab, item.location.ToPos(), Quaternion.identity, frontImagesParent), item.location));
            }
        }

        Level.Instance.OnLevelChange.AddListener(OnLevelChange);
    }

    private void OnLevelChange(Ground g, DigInitiator initiator) {
        if (g is CrackedGround) {
            // First throws if no overlay has these coordinates, so a CrackedGround reported here
            // must have been cracked when Start ran and not already removed.
            FrontSprite s = unstableGroundSprites.First(c => c.Location == g.Location);
            Destroy(s.go);
            unstableGroundSprites.Remove(s);
        }
    }
}
