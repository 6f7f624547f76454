/*
 * Holds inspector-set objects for a map scene. Awake publishes the component as Instance, so
 * readers must run after it, and the last one to wake wins.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Scene objects of a map scene that other scripts reach through Instance.
/// </summary>
public class MapReferences : MonoBehaviour
{
    /// <summary>
    /// Serializable, so the inspector shows and stores these sprites as part of buttonSprites.
    /// </summary>
    [Serializable]
    public struct ButtonSprites
    {
        public Sprite defaultLocked;
        public Sprite specialLocked;
        public Sprite trophyLocked;
        public Sprite trophyUnlocked;
    }

    public static MapReferences Instance { get; private set; }

    [Header("Animators")]
    public Animator uiAnimator;
    public Animator sideBarsDisplayAnimator;

    [Header("Objects")]
    public GameObject eventSystem;
    public GameObject loading;
    public GameObject noInternet;
    public GameObject credits;
    public GameObject messagesNotificationIcon;
    public TextMeshProUGUI messagesNotificationText;

    [Header("Popups")]
    public RewardPopup rewardPopup;
    public LevelDetails levelDetails;

    [Header("Level Buttons")]
    public ButtonSprites buttonSprites;

    private void Awake()
    {
        // Nothing here clears Instance, so it still points at this component after it is
        // destroyed.
        Instance = this;
    }
}
