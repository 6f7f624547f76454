using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Draws cell overlays along a fireworks' fuse path in the level editor while its inspector is
/// open, redrawing them as the path text changes.
/// </summary>
public class FireworksCreateDraw : MonoBehaviour {

    private Model.Fireworks myModel;

    private LevelCreatorUIManager mngr;

    private List<GameObject> overlays = new List<GameObject>();

    private string lastPath;

    private void Awake () {
        // Editor input is disabled while this overlay lives and re-enabled in OnDestroy.
        mngr = FindObjectOfType<LevelCreatorUIManager>();
        mngr.ShouldAcceptInput = false;
    }

    public void Init(Model.Fireworks model) {
        myModel = model;
        HandlePath(model.fusePath);
        lastPath = model.fusePath;
    }

    public void OnDestroy() {
        mngr.ShouldAcceptInput = true;
    }

    private void Update () {
        var t = mngr.inspectorFields[0].GetComponentInChildren<UnityEngine.UI.InputField>().text;
        if (t != lastPath) {
            HandlePath(t);
            lastPath = t;
        }
    }

    private void HandlePath(string path) {
        for (int i = 0; i < overlays.Count; i++) {
            Destroy(overlays[i]);
        }
        overlays.Clear();

        // Text that is not yet a whole path of L, R, U and D steps shows no overlays.
        if (string.IsNullOrEmpty(path) || path.Any(step => "LRUD".IndexOf(step) < 0)) {
            return;
        }

        foreach (Coordinates cur in Fireworks.ParseFusePath(myModel.location, path)) {
            GameObject go = Instantiate(mngr.cellOverlay, cur.ToPos(), Quaternion.identity, transform);
            go.name = "Overlay" + cur.ToString();
            overlays.Add(go);
        }
    }
}
