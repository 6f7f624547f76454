/*
 * Builds a ring of card objects inside the scroll panel and shows or hides the panel from two
 * buttons. Awake wires the buttons to Toggle and fills the shared transition: the source is tilted
 * 10, scaled 0.8 at half colour, and the target is upright at full size and colour. Start, which
 * runs after Awake, creates the Cards parent and then a card for each index in the back-to-front
 * point order. Each card is placed on a circle by its point's step and left inactive.
 */
using System;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using BeautifulTransitions.Scripts.Transitions.Components;

public partial class TravelLogCircularCardsWIP : CycleScroll
{
    public bool debug = false;

    [Header("Settings")]
    public GameObject cardPrefab;
    [Header("UI")]
    public Button openButton;
    public Button closeButton;
    public RectTransform mainPanel;

    /// <summary>
    /// Scrollable panel background.
    /// </summary>
    Image background;
    /// <summary>
    /// Transition specification.
    /// </summary>
    CardItem.Transition transitionSettings;

    /// <summary>
    /// Infinite circular list of card items (items are wrapped to points).
    /// </summary>
    CyclicArray<CardItem> cards;
    /// <summary>
    /// Parent panel for cards.
    /// </summary>
    RectTransform parent;

    static Action<int> akt;
    public float cycleRadius = 100f;
    public float cycleSpacingY = 0.2f;

    protected override void Awake()
    {
        base.Awake();
        background = GetComponent<Image>();
        openButton.onClick.AddListener(() => Toggle(true));
        closeButton.onClick.AddListener(() => Toggle(false));
        transitionSettings.source = new CardItem.Transition.State()
        {
            position = Vector2.zero,
            rotation = 10,
            size = 0.8f,
            colorValue = 0.5f
        };
        transitionSettings.target = new CardItem.Transition.State()
        {
            position = Vector2.zero,
            rotation = 0,
            size = 1,
            colorValue = 1
        };
    }

    protected override void Start()
    {
        base.Start();
        CreateParent();
        // Sized to itemCount, and each slot is filled by CreateCard at the point index it
        // receives.
        cards = new CyclicArray<CardItem>(itemCount);
        var list = points.Centered().ToList();
        list.ForEach((i) => print("Centered: " + i));

        var arr = points.OrderBackToFront();
        for (int i = 0; i < arr.Length; i++)
        {
            // An entry may hold up to two indices, and both get the same order value, so they sit
            // at the same height.
            if (arr[i].first != null)
                CreateCard((int)arr[i].first, i);

            if (arr[i].second != null)
                CreateCard((int)arr[i].second, i);
        }
    }

    public void CreateParent()
    {
        var obj = new GameObject("Cards");
        parent = obj.AddComponent<RectTransform>();
        parent.transform.SetParent(scroll.transform);
        parent.anchoredPosition = Vector2.zero;
        parent.localScale = Vector3.one;
    }
    public void CreateCard(int i, int order)
    {
        cards[i] = new CardItem(i, itemCount);
        // Finds the position of point i in Centered(), reads the index at that position in
        // ShiftCenterToStart(), and takes the point with that index; only its Step is used, while
        // the card still stores points[i].
        Point card = points.First(p => p.Index == points.ShiftCenterToStart()[Array.IndexOf(points.Centered(), points[i].Index)]);

        float step = card.Step;
        float curveAngle = step * Mathf.PI * 2;

        // Step is a fraction of a turn: step 0.25 gives an angle of π/2, so curveX equals
        // cycleRadius (100), and order 3 gives a height of 3 × 0.2 = 0.6.
        float curveX = Mathf.Sin(curveAngle) * cycleRadius;
        float curvez = Mathf.Cos(curveAngle) * cycleRadius;
        // Adds the parent's world position, so the ring is placed around the Cards object.
        Vector3 scaleGrowth = new Vector3(curveX, order * cycleSpacingY, 0f) + parent.transform.position;

        GameObject card_prefab = Instantiate(cardPrefab, parent);
        card_prefab.transform.localScale = cardPrefab.transform.localScale;
        card_prefab.transform.position = scaleGrowth;
        string s = "Card" + i;
        card_prefab.GetComponentInChildren<Text>().text = s;
        card_prefab.name = s;
        cards[i].point = points[i];
        cards[i].transform = card_prefab.transform;
        cards[i].transition = transitionSettings;

        card_prefab.SetActive(false);
    }
    public void Toggle(bool enable)
    {
        // The background image and mainPanel are always switched together.
        background.enabled = enable;
        mainPanel.gameObject.SetActive(enable);
    }
}
