/*
 * Binds one list row to a level prefab by keeping the model entry and its spawned scene object
 * together. Each position, scale or rotation edit moves the scene object and stores the value in
 * the model at once. Clicking the row hands it to LevelImagesUIManager for inspection, and Delete
 * removes the model entry through LevelImages.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddedPrefabCell : MonoBehaviour, ITransformData
{
    public Text cellText;
    private Model.MiscPrefab modelPrefab;
    private GameObject spawnedPrefab;

    /// <summary>
    /// Call this before any property or Delete is used, since they all read both stored references.
    /// </summary>
    public void SetUp(Tuple<Model.MiscPrefab, GameObject> tuple)
    {
        modelPrefab = tuple.first;
        spawnedPrefab = tuple.second;
        cellText.text = modelPrefab.name;
    }

    public virtual void OnImageClick()
    {
        FindObjectOfType<LevelImagesUIManager>().Inspect(this);
    }

    public virtual void Delete()
    {
        LevelImages.DeletePrefab(modelPrefab);
    }

    public Vector2 Position
    {
        get { return new Vector2(modelPrefab.x, modelPrefab.y); }
        set
        {
            spawnedPrefab.transform.position = value;
            modelPrefab.x = value.x;
            modelPrefab.y = value.y;
        }
    }

    public Vector2 Scale
    {
        // Scale is read from the scene object, while Position and Rotation are read from the
        // model.
        get { return spawnedPrefab.transform.localScale; }
        set
        {
            Vector3 copy = value;
            // A Vector2 converts to a Vector3 with z = 0, so z is forced to 1 to avoid a flat
            // scale.
            copy.z = 1;
            spawnedPrefab.transform.localScale = copy;
            modelPrefab.scaleX = value.x;
            modelPrefab.scaleY = value.y;
        }
    }

    public float Rotation
    {
        get { return modelPrefab.rotation; }
        set
        {
            modelPrefab.rotation = value;
            // Rotation is about the z axis only, in degrees.
            spawnedPrefab.transform.rotation = Quaternion.Euler(0, 0, value);
        }
    }
}
