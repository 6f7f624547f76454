/*
 * Holds the level editor's prefab tables. Each ground type and spawnable object type has an editor
 * sprite, its display style and the prefab placed when building a level. The asset also holds the
 * prefabs for the editor's selection cells. Ground and Object find a table entry by linear search.
 */
using System;
using UnityEngine;

public class LCPrefabs : ScriptableObject {
    [Serializable]
    public class ObjectPrefab {
        public SpawnableObjectType type;
        public Sprite editorSprite;
        public EditorSpritestyle editorSpriteStyle;
        public GameObject levelCreationPrefab;
    }

    [Serializable]
    public class GroundPrefab {
        public GroundType type;
        public Sprite editorSprite;
        public EditorSpritestyle editorSpriteStyle;
        public GameObject levelCreationPrefab;
    }

    public ObjectPrefab[] objects;
    public GroundPrefab[] grounds;

    public GameObject groundSelectionCellPrefab;
    public GameObject objectSelectionCellPrefab;
    public GameObject miscImgSelectionCellPrefab;
    public GameObject prefabSelectionCellPrefab;

    /// <summary>
    /// Returns the first entry with a matching type, so later duplicates are never returned; gives
    /// null when none matches.
    /// </summary>
    public GroundPrefab Ground(GroundType type) {
        foreach (var item in grounds) {
            if (item.type == type) return item;
        }
        return null;
    }
    public ObjectPrefab Object(SpawnableObjectType type) {
        foreach (var item in objects) {
            if (item.type == type) return item;
        }
        return null;
    }


    [Serializable]
    public class EditorSpritestyle {
        public string name = "EditorSpriteStyle";
        public float sizeMultiplier = 1;
        public Vector2 offset = Vector2.zero;
        public Vector3 rotation = Vector3.zero;
    }
}
