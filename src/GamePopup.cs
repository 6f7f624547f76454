/*
 * Base for popups. Enabling a popup fires the UI animator's Hide trigger, and disabling it fires
 * Show.
 */
using UnityEngine;

public abstract class GamePopup : MonoBehaviour
{
	#region PopupName

	public string PopupName
	{
		get;
		set;
	}

	#endregion

	protected void OnEnable ()
	{
		GameReferences.Instance.uiAnimator.SetTrigger (Strings.AnimatorParameters.Hide);
	}

	protected void OnDisable ()
	{
		GameReferences.Instance.uiAnimator.SetTrigger (Strings.AnimatorParameters.Show);
	}
}
