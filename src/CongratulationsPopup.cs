/*
 * Closing swaps the UI animator from the congratulations state to the end-message state.
 */
using UnityEngine;

public class CongratulationsPopup : MonoBehaviour
{
    public void Close()
    {
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.Congratulations, false);
        MapReferences.Instance.uiAnimator.SetBool(Strings.AnimatorParameters.EndMessage, true);
    }
}
