/*
 * Defines an editor-creatable asset holding a list of trophy entries, each pairing a style number
 * with a sprite and a display name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Trophy Data", menuName = "FENVOZO/Trophy Data")]
public class TrophyDataContainer : ScriptableObject
{
    /// <summary>
    /// Set in the Inspector and read-only from code; Data returns this array itself, not a copy.
    /// </summary>
    [SerializeField]
    Container[] _data = default;

    public Container[] Data
    {
        get
        {
            return _data;
        }
    }

    [System.Serializable]
    public struct Container
    {
        [SerializeField]
        int _style;

        [SerializeField]
        Sprite _sprite;

        [SerializeField]
        string _name;

        public int Style
        {
            get
            {
                return _style;
            }
        }

        public Sprite Sprite
        {
            get
            {
                return _sprite;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }
    }
}
