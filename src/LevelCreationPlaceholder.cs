using UnityEngine;

public class LevelCreationPlaceholder : MonoBehaviour {
    public GroundType groundType;
    public SpawnableObjectType objectType;
    public Inspectable model;

    // Use this for initialization
    void Start() {
        // While the editor is creating, a cipher-toggle placeholder shows its model's second text
        // box value on its child TextMesh.
        if (LevelCreator.isCreating && groundType == GroundType.CipherToggle) {
            GetComponentInChildren<TextMesh>().text = model.TextBoxValues[1];
        }
    }
}
