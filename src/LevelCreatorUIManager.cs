/*
 * Drives the level editor screen: it fills the ground and object palettes, turns mouse input on
 * the grid into placing, removing or inspecting, starts play, and runs the inspector and quest
 * panels. Update routes each frame's mouse state by the current tab and by inspect mode. Placing
 * goes through the selected ISelectable, and removing and inspecting go through LevelCreator's
 * matrices. The inspector reads and writes an Inspectable's TextBoxNames and TextBoxValues through
 * a fixed set of Text fields, and the quests panel shrinks by as much as the inspector grows.
 * Quests are QuestCell objects, numbered within their type and capped at three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class LevelCreatorUIManager : MonoBehaviour, CreatorManager
{
    #region Variables
    [Header("Visual")]
    public Font font;
    public GameObject cellOverlay;

    [Space(20)]
    public LCPrefabs prefabs;
    public RectTransform groundUISelection;
    public RectTransform objectsSelection;
    public RectTransform frontMiscImgSelection;
    public RectTransform backMiscImgSelection;
    private ISelectable _selection;
	/// <summary>
	/// When this is false, Update returns at once and no grid clicks are handled.
	/// </summary>
	internal bool ShouldAcceptInput = true;
    #region Placement

    /// <summary>
    /// This starts far from any grid cell so that the first click is never treated as a repeat.
    /// </summary>
    private Coordinates oldCoords = new Coordinates(100, 100);
    private bool selectionChanged = true;
    /// <summary>
    /// This is true while the mouse stays on the last placed cell with the same selection, which
    /// stops a held button from placing again every frame.
    /// </summary>
    private bool IsDoublePlacing { get { return oldCoords == MouseCoordinates.Get && !selectionChanged; } }
    public ISelectable Selection
    {
        get
        {
            return _selection;
        }

        set
        {
            // Assigning the same selection changes nothing. A new one deselects the old one,
            // selects itself and allows placing on the last cell again.
            if(_selection != value)
            {
                if(_selection != null)
                {
                    _selection.Selected = false;
                }

                _selection = value;
                _selection.Selected = true;
                selectionChanged = true;
            }
        }
    }

    #endregion
    #endregion

    #region Lifecycle
    void Awake()
    {
        // The palettes are built first. Setting IsInspecting to false then clears
        // CurrentlyInspecting, which calls SetInputFields with null and sizes both panels for the
        // empty state.
        PopulateScrollViews();
        IsInspecting = false;
        CurrentlyInspecting = null;
        inspectMessageText.gameObject.SetActive(true);
    }

	void Start()
    {
        // With no quest array nothing changes, an empty array shows the empty message, and
        // otherwise the count is kept.
        if(LevelCreator.level.quests != null)
        {
            if(LevelCreator.level.quests.Length == 0)
            {
                questsMessage.gameObject.SetActive(true);
            }
            else
            {
                questCount = LevelCreator.level.quests.Length;
            }
        }
	}

    void PopulateScrollViews()
    {
        for(int i=0; i<prefabs.grounds.Length; i++)
        {
            GameObject clone = Instantiate(prefabs.groundSelectionCellPrefab) as GameObject;
            RectTransform cloneTransform = clone.GetComponent<RectTransform>();
            cloneTransform.SetParent(groundUISelection);
            // Ground cells are 100 tall with a 15 gap, so i=0 sits at -15 and i=1 at -130.
            cloneTransform.anchoredPosition = new Vector2(0, 
                -15 * (i+1) - 100* i);

            DragableSelectionGround cloneScript = clone.GetComponent<DragableSelectionGround>();
            cloneScript.Init(prefabs.grounds[i], this);
        }
        // The height is 110 per cell plus 100, so 4 grounds give 540.
        groundUISelection.sizeDelta = new Vector2(0, prefabs.grounds.Length * 110f + 100f);

        for(int i=0; i<prefabs.objects.Length; i++)
        {
            GameObject clone = Instantiate(prefabs.objectSelectionCellPrefab) as GameObject;
            RectTransform cloneTransform = clone.GetComponent<RectTransform>();
            cloneTransform.SetParent(objectsSelection);
            // Object cells use a 10 gap instead, so i=1 sits at -120.
            cloneTransform.anchoredPosition = new Vector2(0, 
                - 10 * (i+1) - 100 * i);

            DragableSelectionObjects cloneScript = clone.GetComponent<DragableSelectionObjects>();
            cloneScript.Init(prefabs.objects[i], this);
        }
        objectsSelection.sizeDelta = new Vector2(0, prefabs.objects.Length * 110f + 10f);
    }

	void Update()
    {
		if (!ShouldAcceptInput)
		{
			return;
		}
		// check if mouse has clicked on Matrix
		if(Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            // Clicks over UI are ignored. Outside inspect mode a left click places the selection,
            // and in inspect mode it picks the clicked cell's model.
            if(!IsInspecting)
            {
                if(Selection != null && !IsDoublePlacing && !LevelCreator.MouseOutOfBounds)
                {
                    selectionChanged = false;
                    oldCoords = MouseCoordinates.Get;
                    Selection.PrefabPlaced(oldCoords);
                }
            }
            else if(!LevelCreator.MouseOutOfBounds)
            {
                Inspect(MouseCoordinates.Get);
            }
		}
        else if(Input.GetMouseButton(1) && !EventSystem.current.IsPointerOverGameObject() && 
            !LevelCreator.MouseOutOfBounds && !IsInspecting)
        {
            // Right-click removal follows the tab: 0 removes grounds and 1 removes objects, while
            // other tabs remove nothing.
            switch(currentTabIndex)
            {
                case 0:
                    LevelCreator.RemoveGround(MouseCoordinates.Get);
                    break;
                case 1:
                    LevelCreator.RemoveObject(MouseCoordinates.Get);
                    break;
            }
        }
    }
    #endregion
    #region Gameplay
    /// <summary>
    /// This is static, so it survives scene loads: the first Play goes through the "Loading LC"
    /// scene, and later ones load "Game LC" directly.
    /// </summary>
    private static bool didLoadCognito = false;

    public void Play()
    {
        // A level with errors is neither saved nor played.
        if(LCErrorMessages.LevelHasErrors)
        {
            return;
        }
        // The level is saved and handed to ApplicationManager before the scene changes.
        LevelCreator.Save();
        ApplicationManager.Instance.PlayLevel(LevelCreator.level, 1);

        if (!didLoadCognito)
        {
            didLoadCognito = true;
            SceneManager.LoadScene("Loading LC");
        }
        else
        {
            SceneManager.LoadScene("Game LC");
        }
    }

    public Text createTutorialCheckbox;
    public void ToggleCreateTutorial()
    {
        LevelCreator.isMakingHint = !LevelCreator.isMakingHint;
        // The checkbox is a Text that shows X when on and is empty when off.
        createTutorialCheckbox.text = LevelCreator.isMakingHint ? "X" : string.Empty;
    }
    
    public void ToggleHintCanvas()
    {
        GameObject go = LevelCreator.instance.hintCanvas.gameObject;
        go.SetActive(!go.activeSelf);
    }
    #endregion
    #region Inspection

    [Space(20)]
    public Button inspectConfirmButton;
    public Text inspectButtonText;
    public Text inspectMessageText;
    public RectTransform inspectorPanel;

    public Text[] inspectorFields;

    private bool _inspecting;
    private bool IsInspecting
    {
        get { return _inspecting; }
        // Turning inspection off also clears the inspected model, which resets the fields, and
        // shows the prompt message again.
        set
        {
            _inspecting = value;
            if(_inspecting)
            {
                inspectButtonText.text = "X";
            }
            else
            {
                CurrentlyInspecting = null;
                inspectMessageText.gameObject.SetActive(true);
                inspectButtonText.text = string.Empty;
            }
        }
    }

    public void InspectToggle()
    {
        IsInspecting = !IsInspecting;
    }

    private Inspectable _currentlyInspecting;
    private Inspectable CurrentlyInspecting
    {
        get { return _currentlyInspecting; }
        set
        {
            // The stop and start callbacks fire only on a real change, but the fields are
            // refreshed on every assignment, so reassigning the same model reloads its values.
            if(_currentlyInspecting != value)
            {
                if(_currentlyInspecting != null)
                {
                    _currentlyInspecting.InspectingStopped();
                }

                if(value != null)
                {
                    value.InspectingStarted();
                }
            }
            _currentlyInspecting = value;

            if(value == null)
            {
                SetInputFields(null, null);
            }
            else
            {
                SetInputFields(value.TextBoxNames, value.TextBoxValues);
            }
        }
    }

    private void Inspect(Coordinates location)
    {
        if(location.x > 5) // Click of the right
        {
            return;
        }
        
        LevelCreationPlaceholder obj;
        // Tabs other than 0 and 1 have no grid to inspect.
        switch(currentTabIndex)
        {
            case 0:
                obj = LevelCreator.instance.groundMatrix[location.x][location.y];
                break;
            case 1:
                obj = LevelCreator.instance.objectMatrix[location.x][location.y];
                break;
            default:
                return;
        }

        // An empty cell changes nothing. A cell whose model is null clears the fields but leaves
        // the prompt as it was.
        if(obj != null)
        {
            CurrentlyInspecting = obj.model;
            if(CurrentlyInspecting != null)
            {
                inspectMessageText.gameObject.SetActive(false);
            }
        }
    }

    private int currentTabIndex;
    public void SelectionTabChanged(int index)
    {
        currentTabIndex = index;
    }

    private void SetInputFields(string[] titles, string[] values)
    {
        // length counts the fields to show, and textFields counts the rows used for sizing, which
        // is 2 when nothing is inspected.
        int length = titles != null ? titles.Length : 0, textFields = titles != null ? length : 2;
        inspectConfirmButton.gameObject.SetActive(length > 0);
        // The inspector grows by 37.5 per row and the quests panel shrinks by the same amount: 3
        // rows give 212.5 and 167.5, and the null case gives 175 and 205.
        inspectorPanel.sizeDelta = new Vector2(dockWidth, 100 + textFields * 37.5f);
        questsPanel.sizeDelta = new Vector2(dockWidth, 280 - textFields * 37.5f);
        for(int i=0; i < inspectorFields.Length; i++)
        {
            // Fields beyond the titles are hidden, and values needs at least as many entries as
            // titles.
            inspectorFields[i].gameObject.SetActive(i < length);
            if(i < length)
            {
                inspectorFields[i].text = titles[i];
                inspectorFields[i].GetComponentInChildren<InputField>().text = values[i];
            }
        }
    }

    public void InspectConfirm()
    {
        // Capture values
        List<string> list = new List<string>();
        // Only the visible fields are read, in order, so the list lines up with the model's text
        // boxes.
        for(int i=0; i<inspectorFields.Length; i++)
        {
            if(inspectorFields[i].gameObject.activeInHierarchy)
            {
                list.Add(inspectorFields[i].GetComponentInChildren<InputField>().text);
            }
        }

        // The model may change the values it is given, so reading them back shows whether it kept
        // them all.
        CurrentlyInspecting.TextBoxValues = list.ToArray();
        bool equal = true;
        int index = 0;
        foreach(string s in CurrentlyInspecting.TextBoxValues)
        {
            string other = list[index++];
            if(!s.Equals(other))
            {
                equal = false;
                break;
            }
        }

        // If the model kept every value, inspection ends. Otherwise the fields show the model's
        // values in place of the typed ones.
        if(equal)
        {
            IsInspecting = false;
        }
        else
        {
            SetInputFields(CurrentlyInspecting.TextBoxNames, CurrentlyInspecting.TextBoxValues);
        }
    }
    #endregion
    #region Quests
    [Space(20)]
    public RectTransform questsPanel;
    public Dropdown addQuestDropdown;
    public Text questsMessage;
    public RectTransform questScrollContent;
    public GameObject questCellTemplate;
    private int questCount;

    public void DropdownValueChanged(int num)
    {
        // The argument is replaced by the dropdown's own value. The dropdown then goes back to
        // option 0, a placeholder, so option k adds QuestType k-1, and if the reset runs this
        // handler again, 0 becomes -1 and adds nothing.
        num = addQuestDropdown.value;
        addQuestDropdown.value = 0;
        --num;

        if(num >= 0)
        {
            AddQuest((QuestType)num, 0);
        }
    }

    internal void UpdateQuests(Action questCountChange)
    {
        // The change to the quest list runs first so that the renumbering sees the new list.
        questCountChange();

        // Each quest is numbered 1..n among quests of its own type, so two quests of one type and
        // one of another get 1, 2 and 1.
        List<IGrouping<QuestType, QuestCell>> groupings = quests.GroupBy(q => q.type).ToList();
        foreach(IGrouping<QuestType, QuestCell> g in groupings)
        {
            QuestCell[] cells = g.ToArray<QuestCell>();
            for(int i = 0; i < g.Count<QuestCell>(); i++)
            {
                // The number is written to the cell's value, passed through its change handler and
                // shown in its field.
                cells[i].InputValue = i + 1;
                cells[i].InputValueChanged((i + 1).ToString());
                cells[i].field.text = (i + 1).ToString();
            }
        }
    }

    internal List<QuestCell> quests = new List<QuestCell>();
    public float dockWidth = 180f;

    public void AddQuest(QuestType type, int howMany)
    {
        // At most three quests are allowed, so a fourth add is ignored.
        if (quests.Count == 3)
        {
            return;
        }
        GameObject clone = Instantiate(questCellTemplate, questScrollContent) as GameObject;
        QuestCell cell = clone.GetComponent<QuestCell>();
        cell.type = type;
        // The title uses option type+1, which matches the offset in DropdownValueChanged.
        cell.title.text = addQuestDropdown.options[((int)type) + 1].text;
        clone.SetActive(true);
        UpdateQuests(() => quests.Add(cell));
        // Each quest adds 30 to the scroll content height, and QuestRemoved takes 30 away.
        questScrollContent.sizeDelta += new Vector2(0, 30f);
        questsMessage.gameObject.SetActive(false);
    }

    public void QuestRemoved(QuestCell cell)
    {
        UpdateQuests(() => quests.Remove(cell));
        questScrollContent.sizeDelta -= new Vector2(0, 30f);
        // The empty message comes back when the last quest is removed.
        if(quests.Count == 0)
        {
            questsMessage.gameObject.SetActive(true);
        }
    }
    #endregion
}
