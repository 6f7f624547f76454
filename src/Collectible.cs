using System;
using UnityEngine;

/// <summary>
/// Collectible class. Trophies are collectible items on the board. The player can walk onto a trophy to collect it.
/// If they do, they get more points.
/// </summary>
public class Collectible : PickUpItem
{
	//The inital point bonus of each trophy.
	private const int BONUS = 0;

	//The amount of points this trophy gives to the score if it is collected.
	public int worth;

	//This trophy's current location.
	private Coordinates location;

	//The sprite renderer that renders the creator's trophies.
	private SpriteRenderer _creatorRenderer;

	//The ground this trophy stands upon.
	private Ground myGround;

	/// <summary>
	/// The trophy's main mesh.
	/// </summary>
	public MeshRenderer mainMesh;

	/// <summary>
	/// The trophy's glow mesh, which is slightly larger and renderer behind the main mesh.
	/// </summary>
	public MeshRenderer glowMesh;

	//An event that signifies that a trophy has been collected. Takes the trophy's worth as its parameter.
	public static event Quest.EventIntParam CollectibleCollected = delegate
	{
	};

	/// <summary>
	/// Called when the collectible is about to be rendered for the first time.
	/// </summary>
	private void Start()
	{
		//If the current trophy has already been collected, remove it from the level.
		if (TrophyManager.IsCurrentCollected)
		{
			gameObject.SetActive(false);
			// This runs after Initialize has already set Current for this trophy.
			TrophyManager.Current = null;
		}
		else
		{
			// location is set in Initialize, which runs before Start.
			myGround = Level.Ground(location);
			Level.Instance.OnLevelChange.AddListener(LevelChanged);
			UpdateLayerOrder();
		}
	}

	/// <summary>
	/// Called when the collectible is destroyed; stops listening for level changes.
	/// </summary>
	private void OnDestroy()
	{
		if (Level.Instance != null)
		{
			Level.Instance.OnLevelChange.RemoveListener(LevelChanged);
		}
	}

	/// <summary>
	/// Initializes the level object and renders it appropriately. Called right after instantiation.
	/// </summary>
	/// <param name="myModel"> The model upon which this collectible is based from. </param>
	public override void Initialize(Model.Object myModel)
	{
		base.Initialize(myModel);
		location = myModel.location;

		// This must run before the mesh and sprite lookups below, since they read
		// TrophyManager.Current.style.
		TrophyManager.SetCurrent(((Model.Collectible)myModel).style);

		//If this collectible is not being created in the level creator, render and animate the trophy.
		if (!LevelCreator.isCreating)
		{
			//Get the current level's graphics set and get the trophy graphics.
			GraphicsSet.Trophies trophies = Level.Instance.graphicsSet.trophies;

			//Apply the current level's trophy texture and meshes to this trophy.
			mainMesh.material.SetTexture("_MainTex", trophies.texture);
			// Styles are numbered from 1, so style 1 uses mesh index 0. A style of 0 would index
			// out of range.
			mainMesh.GetComponent<MeshFilter>().mesh = trophies.meshes[(TrophyManager.Current.style - 1)].main;
			glowMesh.GetComponent<MeshFilter>().mesh = trophies.meshes[(TrophyManager.Current.style - 1)].glow;

			//Set the glow mesh to look like it is glowing.
			Material m = glowMesh.material;
			// Only the alpha is forced to 1; the glow's tint is kept.
			m.color = new Color(m.color.r, m.color.g, m.color.b, 1);
			glowMesh.material = m;

			//The trophy pivot containing the mesh objects.
			Transform trophyPivot = transform.GetChild(0);

			//Initialize the trophies so they are correctly scaled.

			//The largest dimension of the trophy glow mesh.
			float biggestDimension = Mathf.Max(Mathf.Max(glowMesh.bounds.size.x, glowMesh.bounds.size.y), glowMesh.bounds.size.z);

			//If the largest dimension of the trophy is greater than 1, scale it so its largest dimension is 1.2 units.
			if (biggestDimension > 1f)
			{
				Vector3 localScale = trophyPivot.localScale;
				// Only the glow's bounds are measured, but the pivot scales both meshes. For
				// example, a largest glow dimension of 2 gives a factor of 0.6, making it 1.2
				// units. Meshes of 1 unit or less keep their size.
				localScale *= 1f / biggestDimension * 1.2f;
				trophyPivot.localScale = localScale;
			}
		}
		//Otherwise, if this collectible is being designed in the level creator, render its sprite.
		else
		{
			//Get the sprite renderer from the child object.
			_creatorRenderer = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();

			//Set the sprite to that of the current trophy's style.
			_creatorRenderer.sprite = Level.Instance.graphicsSet.trophiesCreator[TrophyManager.Current.style - 1];

			//Set the sorting layer name.
			_creatorRenderer.sortingLayerName = "Falling Ground Layer";
		}
	}

	/// <summary>
	/// Function that gets called when the collectible gets picked up by another level object.
	/// </summary>
	/// <param name="picker"> The object that just picked this object up. </param>
	/// <param name="position"> The position where the object was picked up. </param>
	public override void OnPickUp(Character picker, Vector3 position)
	{
		//Play the collect sound.
		GameAudio.Instance.PlayCollectibleSound();

		//Collect this trophy.
		TrophyManager.Collect();

		//Call the base function that plays the animation.
		base.OnPickUp(picker, transform.position + new Vector3(0, 1));

		//Invoke the collectible collected event.
		CollectibleCollected(worth);
	}

	/// <summary>
	/// Called when the level changes; updates this trophy if the ground under it changed.
	/// </summary>
	/// <param name="g"> The ground that changed. </param>
	/// <param name="initiator"> The tile that is changing the ground. </param>
	private void LevelChanged(Ground g, DigInitiator initiator)
	{
		// A null myGround means no ground was found at the last lookup, so any change triggers a
		// new lookup in case ground has appeared here.
		if (myGround == null || g == myGround)
		{
			myGround = Level.Ground(location);
			UpdateLayerOrder();
		}
	}

	/// <summary>
	/// Updates which layer this trophy is sorted on top of.
	/// </summary>
	private void UpdateLayerOrder()
	{
		//The current position of this object.
		Vector3 v = transform.position;

		//If this collectible is in the game play level, do the following.
		if (!LevelCreator.isCreating)
		{
			//If this object is standing on a falling ground.
			if (myGround == null || myGround.Type == GroundType.SuspendedBridge)
			{
				mainMesh.sortingLayerName = "Falling Ground Layer";
				glowMesh.sortingLayerName = "Falling Ground Layer";
				v.z = location.LayerZValue;
				transform.position = v;
				mainMesh.sortingOrder = Ground.CalculateSortingLayerOrder(new Coordinates((Vector2)v));
				// One below the main mesh, so the glow draws behind it.
				glowMesh.sortingOrder = Ground.CalculateSortingLayerOrder(new Coordinates((Vector2)v)) - 1;
			}
			//else the following.
			else
			{
				mainMesh.sortingLayerName = "Behind Player";
				glowMesh.sortingLayerName = "Behind Player";
				// Resetting z undoes the layer depth set above, for when the ground under this
				// trophy changes from falling to solid.
				v.z = 0;
				transform.position = v;
			}
		}
		//Otherwise do the following.
		else
		{
			//If this object is standing on a falling ground.
			if (myGround == null || myGround.Type == GroundType.SuspendedBridge)
			{
				_creatorRenderer.sortingLayerName = "Falling Ground Layer";
				// In the creator only the sorting changes; z is left as it is.
				_creatorRenderer.sortingOrder = Ground.CalculateSortingLayerOrder(new Coordinates((Vector2)v));
			}
			//else the following.
			else
			{
				_creatorRenderer.sortingLayerName = "Behind Player";
				v.z = 0;
				transform.position = v;
			}
		}
	}
}
