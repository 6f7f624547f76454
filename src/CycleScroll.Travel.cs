/*
 * Builds a carousel of travel cards on CycleScroll: Awake loads one locked card plus a card per
 * qualifying playable zone, and each scroll item is dressed by its card asset. Start focuses the
 * loaded zone's card, then a coroutine slides the scroll in, fades the text and either plays a
 * cutscene or enables input. While IsRunning, LateUpdate drives the lerp components and the focus
 * callback that sets title, message, glow and travel button.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class TravelLog : CycleScroll 
{
	public enum CardType { Zone, Locked, Mansion }

	public static TravelLog Instance { get; private set; }

	private CycleScrollLerp Lerp { get; set; }

	private List<TravelLogCardSettings> cards = new List<TravelLogCardSettings>();

	[Header("UI")]
	public Button closeButton;
	public Button travelButton;
	public TextMeshProUGUI cardTitle;
	public TextMeshProUGUI message;

	[Header("Lerp Settings")]
	public CycleScrollLerp.LerpComponent[] lerpSettings;

	public bool IsRunning { get; set; }

	public TravelLogCardSettings ActiveCard { get; private set; }

	protected override void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}

		// The locked card is always added first, so it sits at index 0 and zone cards follow in
		// Zone.Group.Playable order.
		cards.Add(TravelLogCardSettings.GetFromAsset(CardType.Locked));

		foreach(Zone.Type type in Zone.Group.Playable)
		{
			if(TravelLogCardSettings.ShouldLoadZoneCardAsset(type))
			{
				TravelLogCardSettings card = TravelLogCardSettings.GetFromAsset(CardType.Zone, type);
				cards.Add(card);
			}
		}

		// itemCount must match the card list before base.Awake and base.Start run, because Start
		// creates one item per count and CreateItem indexes cards with it.
		itemCount = cards.Count;

		base.Awake();

		closeButton.onClick.AddListener(()=> SceneLoader.Load("Map", true));
		travelButton.onClick.AddListener(Visit);

		// Created after base.Awake, which looks up the scroll, and given the inspector settings so
		// each component gets its setter.
		Lerp = new CycleScrollLerp(this);
		Lerp.Setup(lerpSettings);
	}

	protected override void Start()
	{
		focusIndex = cards.IndexOf(cards.FirstOrDefault(c => c.IsCurrent));
		ActiveCard = cards.FirstOrDefault(c => c.IsCurrent);

		base.Start();

		// Called directly so the title, message and glow show the current card before any
		// scrolling; the lerp pass then sizes and tints every point for the starting layout.
		OnItemFocused(points[focusIndex]);
		Lerp.UpdateComponents();

		StartCoroutine(CardAppear());
	}

	private IEnumerator CardAppear()
	{
		eventSystem.SetActive(false);

		message.gameObject.SetActive(false);
		cardTitle.gameObject.SetActive(false);

		Vector3 defaultPos = scroll.transform.position;
		Vector2 startPos = new Vector2(defaultPos.x, defaultPos.y - 20.0f);

		scroll.transform.position = startPos;

		while(Vector2.Distance(scroll.transform.position, defaultPos) > 0.1f )
		{
			scroll.transform.position = Vector2.MoveTowards(scroll.transform.position, defaultPos, Time.deltaTime * 100.0f);
			yield return new WaitForEndOfFrame();
		}

		scroll.transform.position = defaultPos;

		message.gameObject.SetActive(true);
		cardTitle.gameObject.SetActive(true);

		Color colM = message.color;
		Color colCT = cardTitle.color;
		Color colMTransparent = colM;
		colMTransparent.a = 0;
		message.color = colMTransparent;
		Color colCTTransparent = colCT;
		colCTTransparent.a = 0;
		cardTitle.color = colCTTransparent;

		float alphaM = message.color.a;
		float alphaCT = cardTitle.color.a;

		// Alpha rises 0.05 per frame, so the fade takes about 20 frames; the saved colours are
		// restored afterwards so the final alpha matches the original.
		while(alphaM < 1.0f)
		{
			alphaM += 0.05f;
			alphaCT += 0.05f;

			Color newColM = message.color;
			Color newColCT = cardTitle.color;
			newColM.a = alphaM;
			newColCT.a = alphaCT;
			message.color = newColM;
			cardTitle.color = newColCT;

			yield return new WaitForEndOfFrame();
		}

		message.color = colM;
		cardTitle.color = colCT;

		if(CutsceneManager.ShouldPlay(CutsceneOld.Timing.OnSceneLoaded))
		{
			CutsceneManager.Play();
		}
		else
		{
			eventSystem.SetActive(true);
			IsRunning = true;
		}
	}

	protected override RectTransform CreateItem(int index)
	{
		return cards[index].InitializeItem(base.CreateItem(index));
	}

	protected override void LateUpdate()
	{
		if(IsRunning)
		{
			// Lerping and the base focus callback run only while the scroll moves or no centred
			// item is in focus, so a settled card is not recomputed every frame.
			if(!Stationary || (focusItem == null || focusItem != null && !focusItem.IsCentered))
			{
				Lerp.UpdateComponents();
				base.LateUpdate();
			}
		}
	}

	protected override void OnItemFocused(Point point)
	{
		base.OnItemFocused(point);

		// Matches on parent, which InitializeItem set when CreateItem built this point's item.
		TravelLogCardSettings card = cards.First(cs => cs.parent == focusItem.transform);
		cardTitle.text = card.displayName;
		travelButton.gameObject.SetActive(card.CanBeVisited);

		if (card.IsCurrent)
		{
			message.text = "You are here";
		}
		else if (card.IsLocked)
		{
			message.text = "Locked";
		}
		else
		{
			message.text = string.Empty;
		}

		cards.ForEach(c => c.Glow(false));
		card.Glow(true);
	}

	public override void OnPress()
	{
		if (!eventSystem.activeInHierarchy)
		{
			return;
		}

		int fingerId = -1;

		if (Input.touchCount > 0)
		{
			fingerId = Input.GetTouch(0).fingerId;
		}

		if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(fingerId) &&
			UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
		{
			if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == scroll.content.gameObject)
			{
				travelButton.gameObject.SetActive(false);
				cards.ForEach(c => c.Glow(false));
				message.text = string.Empty;
				cardTitle.text = string.Empty;	
			}
			else if(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == travelButton.gameObject)
			{
				
				// Returning before base.OnPress keeps the current focus so the button's click
				// visits the focused card.
				return;		
			}
		}

		base.OnPress();
	}

	public void Visit()
	{
		if(IsRunning)
		{
			TravelLogCardSettings card = cards.First(cs => cs.parent == focusItem.transform);

			if(card.CanBeVisited)
			{
				// Cleared first so LateUpdate stops and further Visit calls do nothing while the
				// scene changes.
				IsRunning = false;

				if (card.type == CardType.Mansion)
				{
					SceneLoader.Load("Mansion", true);
				}
				else
				{
					Map.TravelTo(card.mapZone.type);
				}
			}
		}
	}

	public void AutoScrollX(Orientation orientation, float speed)
	{
		Vector2 vel = scroll.velocity;
		vel.x = (int)orientation * speed;
		scroll.velocity = vel;
	}

	private void OnDestroy()
	{
		Instance = null;
	}
}
