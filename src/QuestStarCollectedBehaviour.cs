/*
 * When an animator state is exited, tells the level 1 tutorial controller that a quest star was
 * earned.
 */
using UnityEngine;

public class QuestStarCollectedBehaviour : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Acts only in level index 1 while a cutscene is active.
		if (ApplicationManager.Instance.selectedLevelIndex == 1 && CutsceneManager.Instance.ActiveCutscene != null)
		{
			var controller = FindObjectOfType(typeof(ActorGameTutorialLevel1Controller)) as ActorGameTutorialLevel1Controller;
			controller.OnQuestStarEarned();
		}
	}
}
