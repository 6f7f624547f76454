/*
 * Creates a ScriptableObject instance in memory without saving it as an asset file.
 */
using UnityEngine;

namespace UnityEditor {
    public static class CustomAssetUtility {
	    public static T CreateAsset<T> () where T : ScriptableObject
	    {
		    T asset = ScriptableObject.CreateInstance<T> ();
		    return asset;
	    }
    }
}
