/*
 * Popup shown when a trophy is found. On start it fills the name label with the statue name for
 * the current level's area, but only when a current trophy exists and has been picked up.
 */
using UnityEngine;
using TMPro;

public class TrophyFoundPopup : MonoBehaviour
{
    #region INSPECTOR FIELDS
    [Header("UI")]
#pragma warning disable 0649
    public TextMeshProUGUI nameField;
#pragma warning restore 0649
    #endregion
	
    #region INITIALIZATION
    private void Start()
    {
        if (TrophyManager.Current != null && TrophyManager.IsCurrentPickedUp)
        {
            nameField.text = Area.Info.StatueNames[Level.Instance.graphicsSet.area];
        }
    }
    #endregion

    #region METHODS
    private void Deactivate()
    {
        gameObject.SetActive(false);
    }

    private void PlayOpenSound()
    {
        GameAudio.Instance.PlayPopupOpen();
    }
    private void PlayCloseSound()
    {
        GameAudio.Instance.PlayPopupClose();
    }
    #endregion
}
