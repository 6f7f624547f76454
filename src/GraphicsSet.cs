using System.Linq;
using UnityEngine;

/// <summary>
/// Everything an area's levels look and sound like. One asset per area, loaded from
/// Resources/Graphic Sets/ under the area's name.
/// </summary>
[CreateAssetMenu(fileName = "Graphics Set", menuName = "FENVOZO/Graphics Set")]
public class GraphicsSet : ScriptableObject
{
    [System.Serializable]
    public class ObjectImage
    {
        public SpawnableObjectType type;
        public Sprite sprite;
    }

    [System.Serializable]
    public class TrophyMeshes
    {
        public Mesh main;
        public Mesh glow;
    }

    /// <summary>
    /// meshes holds one entry per trophy style, style 1 first.
    /// </summary>
    [System.Serializable]
    public class Trophies
    {
        public Texture texture;
        public TrophyMeshes[] meshes;
    }

    /// <summary>
    /// Graphic of a stack of falling blocks that is height cells tall.
    /// </summary>
    [System.Serializable]
    public class FallingGroundPrefab
    {
        public int height;
        public GameObject prefab;
    }

    [System.Serializable]
    public class Enemies
    {
        public GameObject stun;
        public GameObject[] longRange;
        public GameObject[] pushing;
    }

    public Area.Type area;

    [Header("Ground")]
    public GroundPrefab[] groundPrefabs;
    public FallingGroundPrefab[] fallingGroundObjects;
    public Sprite backgroundGroundSprite;
    public Sprite foregroundGroundSprite;
    public Sprite sideDirtSprite;
    public Sprite[] floorDirtSprites;
    public GameObject aboveGroundPrefab;
    public GameObject[] suspendedBridges;

    [Header("Objects")]
    public ObjectImage[] objectSprites;
    public GameObject endGameGate;
    public GameObject[] teleportStyles;
    public GameObject[] accessories;
    public Enemies enemies;
    public Trophies trophies;
    public Sprite[] trophiesCreator;

    [Header("Decoration")]
    public Sprite[] miscImages;
    public GameObject[] miscPrefabs;

    [Header("UI and Sound")]
    public QuestsPopup.QuestSpriteCombo[] questSprites;
    public AudioClip gameMusic;

    /// <summary>
    /// One of the prefabs of the given height, picked at random; null when there is none.
    /// </summary>
    public GameObject GetRandomPrefab(FallingGroundPrefab[] prefabs, int height)
    {
        FallingGroundPrefab[] fitting = prefabs.Where(p => p.height == height).ToArray();
        if (fitting.Length == 0)
            return null;

        return fitting[Random.Range(0, fitting.Length)].prefab;
    }
}
