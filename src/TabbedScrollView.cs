/*
 * Tab bar that shows one content panel of a shared ScrollRect at a time. SetTab activates the
 * chosen panel, deactivates the rest and restyles every label. It sizes the scroll content to the
 * chosen panel, resets its offset and raises TabChanged with the index. tabs and buttonText are
 * indexed together, so they must share order and buttonText needs at least as many entries.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TabbedScrollView : MonoBehaviour
{
    [System.Serializable]
    public class IntEvent : UnityEvent<int> { }

    public IntEvent TabChanged;
    public RectTransform[] tabs;
    public Text[] buttonText;
    public int startingTab;
    /// <summary>
    /// Starting at -1 keeps the SetTab call in Start from being skipped when startingTab is 0.
    /// </summary>
    int _selectedTab = -1;

    ScrollRect scrollView;

    Color colorNormal;
    Color colorDisabled;
    void Awake()
    {
        // Both tints come from the first button's color block and are applied to every button's
        // image.
        colorNormal = buttonText[0].GetComponentInParent <Button>().colors.normalColor;
        colorDisabled = buttonText[0].GetComponentInParent<Button>().colors.disabledColor;
    }
    void Start()
    {
        scrollView = GetComponentInChildren<ScrollRect>();
        SetTab(startingTab);
    }
    public void SetTab(int tab)
    {
        // Reselecting the current tab does nothing and raises no event.
        if (_selectedTab == tab)
            return;
        _selectedTab = tab;
        for (int i = 0; i < tabs.Length; i++)
        {
            if (i != tab)
            {
                tabs[i].gameObject.SetActive(false);
                // In creating mode, unselected tabs get faded size-19 text, no outline and the
                // normal tint; otherwise the label is only made bold.
                if(LevelCreator.isCreating)
                {
                    buttonText[i].color = new Color(0, 0, 0, 0.3f);
                    buttonText[i].fontSize = 19;
                    Outline outline = buttonText[i].GetComponent<Outline>();
                    if (outline != null)
                    {
                        outline.enabled = false;
                    }
                    Button button = buttonText[i].GetComponentInParent<Button>();
                    if(button != null)
                    {
                        button.image.color = colorNormal;
                    }
                }
                else
                {
                    buttonText[i].fontStyle = FontStyle.Bold;
                }
            }
            else
            {
                tabs[i].gameObject.SetActive(true);
                if (LevelCreator.isCreating)
                {
                    
                    // The selected tab gets gold size-22 text with its outline on, and its button
                    // uses the disabled tint.
                    buttonText[i].color = new Color32(255, 229, 142, 255);
                    buttonText[i].fontSize = 22;
                    Outline outline = buttonText[i].GetComponent<Outline>();
                    if (outline != null)
                    {
                        outline.enabled = true;
                    }
                    Button button = buttonText[i].GetComponentInParent<Button>();
                    if (button != null)
                    {
                        button.image.color = colorDisabled;
                    }
                }
                else
                {
                    buttonText[i].fontStyle = FontStyle.Bold;
                }
                // Matching the content size to the panel fits the scroll range to it, and zeroing
                // the position resets the scroll offset.
                scrollView.content.sizeDelta = tabs[i].sizeDelta;
                scrollView.content.anchoredPosition = Vector2.zero;
            }

        }
        // With a tab index outside the array, every panel is hidden but the event still fires.
        TabChanged.Invoke(tab);
    }

    void FormatButton(bool on)
    {

    }

}
