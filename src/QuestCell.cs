/*
 * One quest entry that holds a count as text, accepting only integer or empty input, and exposes
 * it as InputValue. In debug mode the number field is shown; otherwise it is hidden and a sprite
 * chosen by quest type is shown. Removal notifies LevelCreatorUIManager before destroying the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestCell : MonoBehaviour
{

    public QuestType type;
    public Text title;
    internal InputField field;
    [Header("Sprite")]
    public Image image;
    public Sprite[] sprites;

    private string previousValue = "0";

    void Awake()
    {
        field = GetComponentInChildren<InputField>();
    }
    private void Start()
    {
        field.text = previousValue;
        if(!LevelCreator.instance.debug)
        {
            field.gameObject.SetActive(false);
            // The enum's integer value indexes sprites, so the array must follow QuestType's
            // declaration order.
            image.sprite = sprites[(int) type];
        }
        else
        {
            image.gameObject.SetActive(false);
        }
    }

    public int InputValue
    {
        get
        {
            // Empty text reads as 0.
            if (previousValue == string.Empty)
            {
                return 0;
            }
            return int.Parse(previousValue);
        }
        set
        {
            // Only the stored string changes; the visible field copies it in Start, so values set
            // after Start are not shown.
            previousValue = string.Empty + value;
        }
    }

    public void InputValueChanged(string text)
    {
        if (int.TryParse(text, out _) || text == string.Empty)
        {
            previousValue = text;
        }
        else
        {
            field.text = previousValue;
        }
    }

    public void XButtonPressed()
    {
        FindObjectOfType<LevelCreatorUIManager>().QuestRemoved(this);
        Destroy(this.gameObject);
    }
}
