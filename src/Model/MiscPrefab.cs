/*
 * Holds the float position, rotation, scale and name of a placed prefab for XML, with X and Y
 * written as attributes; MiscImage adds sorting and color fields.
 */
using System.Xml.Serialization;

namespace Model
{
    public class MiscPrefab
    {
        [XmlAttribute("X")]
        public float x;
        [XmlAttribute("Y")]
        public float y;
        public float rotation;
        /// <summary>
        /// Scale fields start at 1, so an entry whose XML lacks them keeps unit scale rather than
        /// 0.
        /// </summary>
        public float scaleX = 1;
        public float scaleY = 1;

        public string name = string.Empty;
    }

    public class MiscImage : MiscPrefab
    {
        public int layerOrderIndex = 1;
        public int sortingLayerID = -1;
        public string color = "FFFFFFFF";
    }
}
