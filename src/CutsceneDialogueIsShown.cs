/*
 * Sets the animator's cutscene-dialogue-shown flag on state entry or clears it on state exit.
 * Neither happens while the animator's hidden flag is set.
 */
using UnityEngine;

public class CutsceneDialogueIsShown : StateMachineBehaviour {
    public enum Timing { OnEnter, OnExit }

    /// <summary>
    /// Each instance acts at one edge only: OnEnter never clears the flag, and OnExit never sets
    /// it.
    /// </summary>
    public Timing timing;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (timing == Timing.OnEnter && !animator.GetBool(Strings.AnimatorParameters.IsHidden))
            animator.SetBool(Strings.AnimatorParameters.CutsceneDialogueIsShown, true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (timing == Timing.OnExit && !animator.GetBool(Strings.AnimatorParameters.IsHidden))
            animator.SetBool(Strings.AnimatorParameters.CutsceneDialogueIsShown, false);
    }
}
