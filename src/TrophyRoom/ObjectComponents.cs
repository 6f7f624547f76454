using UnityEngine;
using UnityEngine.UI;

namespace TrophyRoom
{
    /// <summary>
    /// DESCRIPTION: Stores components for the all the states of a whole statue.
    /// </summary>
    public class ObjectComponents
    {
        public GameObject main;
        public GameObject glow;
        public Renderer gloss;

        /// <summary>
        /// Expects a child with its own children in order: the gloss renderer first, then the glow
        /// object.
        /// </summary>
        public ObjectComponents(Transform transform)
        {
            main = transform.GetChild(0).gameObject;
            gloss = main.transform.GetChild(0).GetComponent<Renderer>();
            glow = main.transform.GetChild(1).gameObject;
        }
    }
}
