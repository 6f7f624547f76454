/*
 * Shows one star per level quest and swaps a star to its completed sprite when the level's star
 * count changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LCGameQuestStars : MonoBehaviour {
    public Sprite starCompleted;

    // Start is called before the first frame update
    void Start() {
        // Hides children from the last down: with 3 children and 2 quests only child 2 is hidden,
        // and with no quests all are.
        int i = transform.childCount - 1;
        while ((Level.Instance.model.quests?.Length ?? 0) - 1 < i) {
            transform.GetChild(i).gameObject.SetActive(false);
            i--;
        }

        GameManager.instance.LevelStarsValueChanged.AddListener(() => { transform.GetChild(GameManager.instance.CurrentLevelStars - 1).GetComponent<Image>().sprite = starCompleted; });
    }
}
