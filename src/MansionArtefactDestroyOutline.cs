/*
 * On state entry, immediately destroys every Outline on the animator's object except the first;
 * with three, indices 2 and 1 go.
 */
using UnityEngine;
using UnityEngine.UI;

public class MansionArtefactDestroyOutline : StateMachineBehaviour {
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Outline[] outline = animator.transform.GetComponents<Outline>(); //in prefab should be only one
		int length = outline.Length;
		for (int i = length-1; i > 0; i--)
			DestroyImmediate(outline[i]);
	}
}
