/*
 * Stores a level's graphics set, text file, decoration image positions and quests, with helpers
 * that turn sprites and placeholders into integers.
 */
using System;
using UnityEngine;

public class LevelData : ScriptableObject {
    [Serializable]
    public struct MiscDetails {
        public Vector2 position;
        public int imageIndex;

        public MiscDetails(Vector2 pos, int index) {
            this.imageIndex = index;
            this.position = pos;
        }
    }

    [Serializable]
    public class LevelQuest {
        public GameObject questScript;
        public int howManyForQuest;
    }

    public GraphicsSet graphics;
    public TextAsset textFile;

    public MiscDetails[] miscImages;
    public LevelQuest[] quests;

    #region GETTERS
    /// <summary>
    /// Returns the sprite's index, or array.Length when it is absent, so a missing sprite in a
    /// three-sprite array gives 3.
    /// </summary>
    int GetImageIndex(Sprite sprite, Sprite[] array) {
        for (int i = 0; i < array.Length; i++) {
            if (sprite == array[i]) return i;
        }
        return array.Length;
    }

    /// <summary>
    /// A missing placeholder gives 0, the same as a type whose integer value is 0.
    /// </summary>
    int GetObjectTypeInt(LevelCreationPlaceholder op) {
        if (op == null) return 0;
        return (int)op.objectType;
    }

    int GetGroundTypeInt(LevelCreationPlaceholder gp) {
        if (gp == null) return 0;
        return (int)gp.groundType;
    }
    #endregion
}
