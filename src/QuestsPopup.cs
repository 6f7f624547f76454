/*
 * Fills a level's quest popup each time it is enabled. The level's quests are sorted by type, then
 * by required count, and the sorted list fills the UI slots in order with a completion star, a
 * sprite, a count and a short description. Start sets the title once. Each slot sets up its sprite
 * only the first time, which its isSpriteSetup flag records.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuestsPopup : MonoBehaviour
{
    [Serializable]
    public class QuestSpriteCombo
    {
        public QuestType questType;
        public Sprite sprite;
        public float sizeMultiplier = 1;
        public Vector2 offset = Vector2.zero;
    }

    public QuestSpriteCombo[] sprites;
    
    [Serializable]
    public class QuestUIItem
    {
        public GameObject star;
        public Image questImage;
        public TextMeshProUGUI countText;
        public TextMeshProUGUI questText;
        internal bool isSpriteSetup;
    }

    public QuestUIItem[] uiItems;
    
    [Space]
    public GameObject trophiesPanel;
    public TextMeshProUGUI title;
    
    
    internal Animator trophyAnimator;

    void OnEnable()
    {
        trophiesPanel.SetActive(TrophyManager.Current != null);
        
        Quest[] questsFromLevel = ApplicationManager.Instance.CurrentLevel.quests;

        // The sort works in place on the level's own quest array. Example: two quests of the same
        // type needing 5 and 3 end up ordered 3, then 5.
        Array.Sort(questsFromLevel, (a, b) =>
        {
            if (a.Type == b.Type)
            {
                return a.HowManyForQuest.CompareTo(b.HowManyForQuest);
            }
            else
            {
                return a.Type.CompareTo(b.Type);
            }
        });
                
        // The loop runs over the UI slots, so the level needs at least as many quests as there are
        // slots.
        for (var i = 0; i < uiItems.Length; i++)
        {
            uiItems[i].star.SetActive(questsFromLevel[i].IsComplete);
            SetupQuestUIItemSprites(uiItems[i], questsFromLevel[i].Type);
            uiItems[i].countText.text = questsFromLevel[i].HowManyForQuest + "x";
            uiItems[i].questText.text = questsFromLevel[i].ShortDescriptionString;
        }
        
        GameReferences.Instance.uiAnimator.ResetTrigger(Strings.AnimatorParameters.Hide);
    }

    void Start()
    {
        // An empty title, or level index 1, 2 or 3, shows "Level N". Index 2 with a title gives
        // "Level 2".
        string levelTitle = (string.IsNullOrEmpty(ApplicationManager.Instance.selectedLevelTitle) ||
                            new int[] { 1, 2, 3 }.Contains(ApplicationManager.Instance.selectedLevelIndex))
            ? "Level " + ApplicationManager.Instance.selectedLevelIndex
            : ApplicationManager.Instance.selectedLevelTitle;

        title.text = levelTitle;
    }
    
    private void SetupQuestUIItemSprites(QuestUIItem item, QuestType type)
    {
        // Because of this flag, the scale and offset below are applied once per slot; without it
        // every re-enable would grow and shift the image again. It also means a slot's sprite
        // stays the same if its quest type later differs.
        if (item.isSpriteSetup) return;
        item.isSpriteSetup = true;
        
        // First throws if the graphics set has no entry for this quest type.
        var spriteCombo = Level.Instance.graphicsSet.questSprites.First(x => x.questType == type);

        item.questImage.sprite = spriteCombo.sprite;

        RectTransform rectTransform = (item.questImage as Component).transform.GetComponent<RectTransform>();
        Vector2 newSizeDelta = rectTransform.sizeDelta;
        // Example: a 100x100 image with multiplier 1.5 becomes 150x150, and the offset is then
        // added to its anchored position.
        newSizeDelta.x *= spriteCombo.sizeMultiplier;
        newSizeDelta.y *= spriteCombo.sizeMultiplier;
        rectTransform.sizeDelta = newSizeDelta;

        Vector2 newAnchoredPosition = rectTransform.anchoredPosition;
        newAnchoredPosition.x += spriteCombo.offset.x;
        newAnchoredPosition.y += spriteCombo.offset.y;
        rectTransform.anchoredPosition = newAnchoredPosition;
    }
}
