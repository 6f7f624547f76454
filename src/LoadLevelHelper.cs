/*
 * Holds an inspector-set level index, graphics set type and intro-skip flag.
 */
using UnityEngine;

public class LoadLevelHelper : MonoBehaviour {

	public int levelIndex;
	public Area.Type graphicsSet;

	public bool skipIntro = true;
}
