/*
 * Draws level-editor overlay cells that show the blast area of a dynamite object while it is being
 * edited. Awake turns off the editor's input and OnDestroy turns it back on. Init supplies the
 * model that HandleRange reads. Each frame, Update re-reads the range typed in the first inspector
 * field. When the range changes, HandleRange creates overlays for cells within Manhattan distance
 * of the dynamite and destroys those now out of range, so the overlays list matches the spawned
 * objects.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Model;
public class DynamiteCreateDraw : MonoBehaviour {

    private Model.Dynamite myModel;

    private LevelCreatorUIManager mngr;

    private List<OverlayItem> overlays = new List<OverlayItem>();

    /// <summary>
    /// lastRange is the range the overlays were last drawn for; currentRange is the value parsed
    /// this frame.
    /// </summary>
    private int lastRange;
    private int currentRange;

    public class OverlayItem {
        public GameObject overlay;
        public Coordinates location;

        public OverlayItem(GameObject overlay, Coordinates location) {
            this.overlay = overlay;
            this.location = location;
        }
    }

	private void Awake () {
        mngr = FindObjectOfType<LevelCreatorUIManager>();
        mngr.ShouldAcceptInput = false;
    }

    public void Init(Model.Dynamite model) {
        myModel = model;
        HandleRange(myModel.range);
        lastRange = currentRange = model.range;
    }

    public void OnDestroy() {
        mngr.ShouldAcceptInput = true; 
    }


	private void Update () {
        var t = mngr.inspectorFields[0].GetComponentInChildren<UnityEngine.UI.InputField>().text;
        // An empty field clears all overlays at once and counts as range 0, so the HandleRange(0)
        // call that may follow returns early.
        if(string.IsNullOrEmpty(t)) {
            if (overlays.Any()) {
                for (int i = 0; i < overlays.Count; i++) {
                    Destroy(overlays[i].overlay);
                }
                overlays.Clear();
            }
            currentRange = 0;
        } else {
            // Non-numeric text makes TryParse set currentRange to 0; if overlays exist,
            // HandleRange then keeps only the dynamite's own cell.
            int.TryParse(t, out currentRange);
        }


        if(currentRange != lastRange) {
            HandleRange(currentRange);
            lastRange = currentRange;
        }
	}

    private void HandleRange(int range) {
        // Range 0 with nothing drawn needs no work; with overlays present it still runs, so that
        // out-of-range cells are removed.
        if(range==0 && !overlays.Any()) {
            return;
        }

        // Only rows y-5 to y+4 (clamped at 0) and columns 0 to 5 are scanned. For example, at
        // (2,7) with range 2, rows 2 to 11 are scanned and cells such as (2,5) and (4,7) get
        // overlays.
        for (int y = Mathf.Max(myModel.location.y - 5, 0); y < myModel.location.y + 5; y++) {
            for (int x = 0; x < 6; x++) {
                Coordinates cur = new Coordinates(x, y);
                // Overlays are looked up by location, so a cell never gets two of them.
                OverlayItem alreadyCreated = overlays.FirstOrDefault(o => o.location == cur);
                if (alreadyCreated == null && Mathf.Abs(cur.x - myModel.location.x) + Mathf.Abs(cur.y - myModel.location.y) <= range) {
                    GameObject go = Instantiate(mngr.cellOverlay, cur.ToPos(), Quaternion.identity, transform);
                    go.name = "Overlay" + cur.ToString();
                    overlays.Add(new OverlayItem(go, cur));
                } else if(alreadyCreated != null && Mathf.Abs(cur.x - myModel.location.x) + Mathf.Abs(cur.y - myModel.location.y) > range) {
                    Destroy(alreadyCreated.overlay);
                    overlays.Remove(alreadyCreated);
                }
            }
        }
    }
}
