using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	/// <summary>The Game scene's assets: the Level's AllPrefabs, the areas' graphics sets and the small prefabs, blank art.</summary>
	public static class GameAssets
	{
		/// <summary>The areas whose graphics set is registered as Resources "Graphic Sets/&lt;area&gt;": every area that has levels.</summary>
		public static readonly Area.Type[] Areas = Area.LevelRanges.Keys.ToArray();

		public static AllPrefabs AllPrefabs;
		public static GameObject HolePrefab, PlaytimeScorePrefab, DigEffectPrefab, HintIndicatorPrefab;
		internal static PetPrefab[] Pets;

		public static void Register()
		{
			Engine.Build(() =>
			{
				HolePrefab = Prefab("Ground Hole", typeof(SpriteRenderer));
				DigEffectPrefab = Prefab("Dig Effect", typeof(SpriteRenderer));
				HintIndicatorPrefab = Prefab("Hint Indicator", typeof(SpriteRenderer), typeof(ParticleSystem), typeof(Animator), typeof(TrailRenderer), typeof(HintIndicatorHandler));
				PlaytimeScorePrefab = PlaytimeScore();
				Pets = PetPrefabs();
				AllPrefabs = Prefabs();
				foreach (Area.Type area in Areas)
					Engine.RegisterAsset("Graphic Sets/" + area, Graphics(area));
			});
		}

		static GameObject Prefab(string name, params System.Type[] components)
		{
			var go = new GameObject(name);
			foreach (System.Type type in components)
				go.AddComponent(type);
			return Engine.Prefab(go);
		}

		static GameObject PlaytimeScore()
		{
			var go = new GameObject("Playtime Score");
			Make.Add<TextMeshPro>("Text", go.transform);
			PlayTimeScore score = go.AddComponent<PlayTimeScore>();
			score.scoreSettings = new List<PlayTimeScore.ScoreSettings>();
			var points = new Dictionary<PlayTimeScore.Types, int>
			{
				{ PlayTimeScore.Types.Dig, 10 }, { PlayTimeScore.Types.Coin, Model.Level.COIN_VALUE }, { PlayTimeScore.Types.Trap, 250 },
				{ PlayTimeScore.Types.Enemy, 500 }, { PlayTimeScore.Types.BonusPickup, Model.Level.SCARAB_VALUE },
				{ PlayTimeScore.Types.Chest, Model.Level.CHEST_VALUE }, { PlayTimeScore.Types.CoinBag, 5 * Model.Level.COIN_VALUE }
			};
			foreach (var p in points)
				score.scoreSettings.Add(new PlayTimeScore.ScoreSettings { type = p.Key, score = p.Value, gradient = ScriptableObject.CreateInstance<TMP_ColorGradient>() });
			return Engine.Prefab(go);
		}

		/// <summary>A grid object: its component, a sprite child, and a trigger of the given tag where the player's code checks one.</summary>
		static GameObject Piece<T>(string name, string triggerTag = null, float size = 0.8f) where T : Component
		{
			var go = new GameObject(name);
			Make.Add<SpriteRenderer>("Sprite", go.transform).sprite = Make.Sprite(name);
			if (triggerTag != null)
			{
				go.tag = triggerTag;
				BoxCollider2D box = go.AddComponent<BoxCollider2D>();
				box.size = new Vector2(size, size);
				box.isTrigger = true;
			}
			go.AddComponent<T>();
			return go;
		}

		static AllPrefabs Prefabs()
		{
			AllPrefabs all = ScriptableObject.CreateInstance<AllPrefabs>();
			var grounds = new List<GroundTypeData>
			{
				Ground<Ground>(GroundType.Regular),
				Ground<UndestructableGround>(GroundType.Undestructable),
				Ground<CrackedGround>(GroundType.Cracked),
				Ground<GasTrapGround>(GroundType.GasTrap),
				Ground<TrapGround>(GroundType.FireTrap),
				Ground<TrapGround>(GroundType.ProjectileTrap),
				Ground<TrapGround>(GroundType.PunchTrigger),
				Ground<FallingGround>(GroundType.Falling, "Ground"),
				Ground<RollingGround>(GroundType.Rolling, "Ground"),
				Ground<SuspendedBridgeGround>(GroundType.SuspendedBridge),
				Ground<ThorHammerGround>(GroundType.ThorsHammer),
				Ground<CipherToggleGround>(GroundType.CipherToggle),
				Ground<CipherGateGround>(GroundType.CipherGate),
				Ground<FluidOutflowTriggerGround>(GroundType.FluidOutflowTrigger),
				// No class of their own: a loophole is a wall the player can't dig, dynamite ground is dug and scored as regular.
				Ground<UndestructableGround>(GroundType.Loophole),
				Ground<Ground>(GroundType.Dynamite),
			};
			// The gas beside the skull: a trigger on the trap's row, one cell each way, that the player's trigger code checks.
			GameObject gasTrap = grounds[3].prefab;
			GameObject gas = Make.Object("Gas", gasTrap.transform);
			gas.tag = "Area Effect";
			BoxCollider2D gasArea = gas.AddComponent<BoxCollider2D>();
			gasArea.size = new Vector2(3f, 0.6f);
			gasArea.isTrigger = true;
			gas.AddComponent<AudioSource>();
			Make.Add<ParticleSystem>("Puff", gas.transform);
			gas.AddComponent<Gas>();
			all.groundTypes = grounds.ToArray();

			var objects = new List<ObjectTypeData>
			{
				Object(SpawnableObjectType.Player, PlayerPrefab()),
				Object(SpawnableObjectType.Coin, Coin()),
				Object(SpawnableObjectType.Chest, Pickup<Chest>("Chest", Model.Level.CHEST_VALUE)),
				Object(SpawnableObjectType.LevelEnd, Gate<EndGameGate>()),
				Object(SpawnableObjectType.PatrollingEnemy, Enemy()),
				Object(SpawnableObjectType.Hearth, Pickup<Hearth>("Hearth", 0)),
				Object(SpawnableObjectType.Ladder, Ladder<Ladder>("Ladder")),
				// The bonus pickup has no class of its own: a plain pickup worth its points.
				Object(SpawnableObjectType.Scarab, Pickup<Hearth>("Scarab", Model.Level.SCARAB_VALUE)),
				Object(SpawnableObjectType.Collectible, Collectible()),
				Object(SpawnableObjectType.LongRangeEnemy, Enemy<LongRangeEnemy>("Long Range Enemy")),
				Object(SpawnableObjectType.PushingEnemy, Enemy<PushingEnemy>("Pushing Enemy")),
				Object(SpawnableObjectType.StunEnemy, Enemy<StunEnemy>("Stun Enemy")),
				Object(SpawnableObjectType.WalkingPet, Pets.First(p => p.logicType == PetLogicType.Walking).prefab),
				Object(SpawnableObjectType.Teleport, Teleport()),
				Object(SpawnableObjectType.LevelInLevelGate, Gate<LevelInLevelGate>("Level In Level Gate")),
				Object(SpawnableObjectType.Fire, Fire()),
				Object(SpawnableObjectType.Fireworks, Fireworks()),
				Object(SpawnableObjectType.PickUpHammer, AccessoryPickup<AccessoryPickup>("Hammer Pickup", Accessory.Type.Hammer)),
				Object(SpawnableObjectType.PushingShield, AccessoryPickup<PushingShield>("Pushing Shield", Accessory.Type.Shield)),
				Object(SpawnableObjectType.RopePickup, AccessoryPickup<RopePickup>("Rope Pickup", Accessory.Type.Rope)),
				Object(SpawnableObjectType.Dynamite, Dynamite()),
				Object(SpawnableObjectType.Detonator, Detonator()),
				Object(SpawnableObjectType.Rope, Rope()),
				Object(SpawnableObjectType.FluidInflow, FluidInflow()),
			};
			foreach (ObjectTypeData data in objects)
				Engine.Prefab(data.prefab);
			all.objectTypes = objects.ToArray();
			return all;
		}

		/// <summary>A ground tile; moving grounds carry the solid collider tagged "Ground" that the characters' collision code checks.</summary>
		static GroundTypeData Ground<T>(GroundType type, string colliderTag = null) where T : Ground
		{
			var go = new GameObject(type + " Ground");
			go.AddComponent<SpriteRenderer>().sprite = Make.Sprite(type + " Ground");
			if (colliderTag != null)
			{
				go.tag = colliderTag;
				go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
			}
			go.AddComponent<T>();
			return new GroundTypeData { type = type, prefab = Engine.Prefab(go) };
		}

		static ObjectTypeData Object(SpawnableObjectType type, GameObject prefab)
		{
			return new ObjectTypeData { type = type, prefab = prefab };
		}

		static GameObject Pickup<T>(string name, int points) where T : PickUpItem
		{
			GameObject go = Piece<T>(name, "Pick Up", 0.5f);
			go.GetComponent<T>().pointsCount = points;
			return go;
		}

		static GameObject Ladder<T>(string name) where T : Ladder
		{
			var go = new GameObject(name);
			go.tag = "Area Effect";
			go.AddComponent<SpriteRenderer>();
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(0.5f, 1f);
			box.isTrigger = true;
			go.AddComponent<T>();
			return go;
		}

		/// <summary>A rope: a ladder that hangs once hooked, its line drawn with the rope material.</summary>
		static GameObject Rope()
		{
			GameObject go = Ladder<Rope>("Rope");
			go.GetComponent<Rope>().ropeLine = new Material((Shader)null) { name = "Rope Line", mainTexture = new Texture2D(1, 1) };
			return go;
		}

		/// <summary>The accessory a pickup hands the player: its active and passive poses, blank meshes.</summary>
		static GameObject CarriedAccessory(Accessory.Type type)
		{
			var go = new GameObject(type + " Accessory");
			Accessory accessory = go.AddComponent<Accessory>();
			accessory.type = type;
			accessory.activeState = new Accessory.State { lerpMaterial = new Material((Shader)null) { name = type + " Fading" } };
			accessory.passiveState = new Accessory.State { lerpMaterial = accessory.activeState.lerpMaterial };
			accessory.disappearEffect = Prefab(type + " Disappear", typeof(SpriteRenderer));
			foreach (string pose in new[] { "Active", "Passive" })
				Make.Add<MeshRenderer>(pose, go.transform).material = new Material((Shader)null) { name = type + " " + pose };
			return Engine.Prefab(go);
		}

		/// <summary>A pickup that hands the player an accessory of that type.</summary>
		static GameObject AccessoryPickup<T>(string name, Accessory.Type type) where T : AccessoryPickup
		{
			GameObject go = Pickup<T>(name, 0);
			go.GetComponent<T>().type = type;
			if (go.GetComponent<T>() is PushingShield shield)
				shield.destroyEffect = Prefab("Shield Destroy", typeof(SpriteRenderer));
			return go;
		}

		/// <summary>A trophy: the pivot (first child) with the creator's sprite, and the main and glow meshes the game draws.</summary>
		static GameObject Collectible()
		{
			GameObject go = Pickup<Collectible>("Collectible", 0);
			Collectible trophy = go.GetComponent<Collectible>();
			Transform pivot = go.transform.GetChild(0);
			trophy.mainMesh = Make.Add<MeshRenderer>("Main Mesh", pivot);
			trophy.glowMesh = Make.Add<MeshRenderer>("Glow Mesh", pivot);
			foreach (MeshRenderer mesh in new[] { trophy.mainMesh, trophy.glowMesh })
			{
				mesh.gameObject.AddComponent<MeshFilter>();
				mesh.material = new Material((Shader)null) { name = mesh.name };
			}
			return go;
		}

		static GameObject Dynamite()
		{
			var go = new GameObject("Dynamite");
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<Dynamite>();
			return go;
		}

		/// <summary>The detonator: its box and handle under the first child, the animator its press triggers.</summary>
		static GameObject Detonator()
		{
			var go = new GameObject("Detonator");
			go.tag = "Pick Up";
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(0.5f, 0.5f);
			box.isTrigger = true;
			go.AddComponent<Animator>();
			Transform graphics = Make.Object("Graphics", go.transform).transform;
			Detonator detonator = go.AddComponent<Detonator>();
			detonator.box = Make.Add<SpriteRenderer>("Box", graphics);
			detonator.handle = Make.Add<SpriteRenderer>("Handle", graphics);
			detonator.explosionEffect = Prefab("Explosion", typeof(SpriteRenderer));
			return go;
		}

		static GameObject Fire()
		{
			GameObject go = Piece<Fire>("Fire", "Area Effect");
			Make.Add<ParticleSystem>("Flames", go.transform);
			return go;
		}

		/// <summary>Fireworks: the rocket's sprite first, its fuse line and the fuse's flame.</summary>
		static GameObject Fireworks()
		{
			GameObject go = Pickup<Fireworks>("Fireworks", 0);
			Fireworks fireworks = go.GetComponent<Fireworks>();
			fireworks.fuse = Make.Add<LineRenderer>("Fuse", go.transform);
			fireworks.fuse.material = new Material((Shader)null) { name = "Fuse", mainTexture = new Texture2D(1, 1) };
			fireworks.fuseFire = Make.Object("Fuse Fire", go.transform, false);
			fireworks.explosionEffectPrefab = Prefab("Fireworks Explosion", typeof(ParticleSystem));
			fireworks.fuseBurningSpeed = 1f;
			return go;
		}

		/// <summary>A teleport: the portal the player comes out of and the mark at its exit; its look comes from the graphics set.</summary>
		static GameObject Teleport()
		{
			var go = new GameObject("Teleport");
			go.tag = "Area Effect";
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(0.5f, 0.8f);
			box.isTrigger = true;
			Teleport teleport = go.AddComponent<Teleport>();
			GameObject portal = new GameObject("Portal Appear");
			Presentation.AddBehaviour(portal.AddComponent<Animator>(), ScriptableObject.CreateInstance<PortalAppearStateBehaviour>());
			teleport.portalAppearPrefab = Engine.Prefab(portal);
			teleport.portalSpawnPointEffect = Prefab("Portal Spawn Point", typeof(ParticleSystem));
			return go;
		}

		/// <summary>The rising fluid: its body scaled to the height, and the top with the waves' mesh and line.</summary>
		static GameObject FluidInflow()
		{
			var go = new GameObject("Fluid Inflow");
			GameObject top = Make.Object("Top", go.transform);
			top.AddComponent<LineRenderer>();
			Make.Add<MeshFilter>("Wave", top.transform).gameObject.AddComponent<MeshRenderer>();
			top.AddComponent<FluidInflowWaves>();
			FluidInflow fluid = go.AddComponent<FluidInflow>();
			fluid.body = Make.Add<SpriteRenderer>("Body", go.transform).transform;
			fluid.cameraFollowers = Make.Object("Camera Followers", go.transform).transform;
			fluid.stretchFollowers = Make.Object("Stretch Followers", go.transform).transform;
			fluid.top = top;
			return go;
		}

		static GameObject Coin()
		{
			GameObject go = Pickup<Coin>("Coin", Model.Level.COIN_VALUE);
			go.GetComponent<Coin>().coinWorth = 1;
			return go;
		}

		/// <summary>A character's model: the animator with one sprite child per PlayerSpriteStates value.</summary>
		static Animator CharacterModel(string name, Transform parent)
		{
			Animator animator = Make.Add<Animator>(name, parent);
			ModelSprites sprites = animator.gameObject.AddComponent<ModelSprites>();
			var states = new List<GameObject>();
			foreach (PlayerSpriteStates state in System.Enum.GetValues(typeof(PlayerSpriteStates)))
			{
				SpriteRenderer sprite = Make.Add<SpriteRenderer>(state.ToString(), animator.transform);
				sprite.sprite = Make.Sprite(name + " " + state);
				sprite.gameObject.SetActive(states.Count == 0);
				states.Add(sprite.gameObject);
			}
			sprites.spriteStates = states.ToArray();
			sprites.activeSpriteState = states[0];
			Presentation.SetParameter(animator, "speed", 1f);
			return animator;
		}

		static GameObject PlayerPrefab()
		{
			var go = new GameObject("Player");
			Animator main = CharacterModel("Model", go.transform);
			// The controller's way out of a level: the "celebrate" trigger, a hop, then "Enter Gate".
			Presentation.AddState(main, "Idle");
			Presentation.AddState(main, "Celebrate", 1f);
			Presentation.AddState(main, "Enter Gate");
			Presentation.AddTransition(main, null, "Celebrate", "celebrate");
			Presentation.AddTransition(main, "Celebrate", "Enter Gate", "end");
			Presentation.AddBehaviour(main, ScriptableObject.CreateInstance<Celebrate>(), "Celebrate");
			Animator ladder = Make.Add<Animator>("Ladder Model", go.transform);
			Animator squashed = Make.Add<Animator>("Squashed Model", go.transform);
			ladder.gameObject.SetActive(false);
			squashed.gameObject.SetActive(false);
			GameObject fire = Make.Object("Fire Death", go.transform, false);
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.8f);
			go.AddComponent<Rigidbody2D>();
			Effects effects = go.AddComponent<Effects>();
			effects.fallDeathDust = Prefab("Fall Death Dust", typeof(SpriteRenderer));
			effects.drowsyStars = Prefab("Drowsy Stars", typeof(SpriteRenderer));
			effects.rumbleCloud = Prefab("Rumble Cloud", typeof(SpriteRenderer));
			effects.rumbleCloudDestroy = Prefab("Rumble Cloud Destroy", typeof(SpriteRenderer));
			effects.playerFireDeath = fire;
			effects.materialLerpFrom = new Material((Shader)null) { name = "Player" };
			effects.materialLerpTo = new Material((Shader)null) { name = "Player Faded" };
			Player player = go.AddComponent<Player>();
			player.mainAnimator = main;
			player.ladderAnimator = ladder;
			player.squashedAnimator = squashed;
			player.horizontalSpeed = 1.5f;
			player.climbingSettings = new ClimbingCharacterComponent.Settings { climbSpeed = 2f };
			player.groundSmashingSettings = new GroundSmashingCharacterComponent.Settings();
			// Every accessory is held by the model, in both poses.
			player.accessoryCarryingSettings = System.Enum.GetValues(typeof(Accessory.Type)).Cast<Accessory.Type>()
				.Select(t => new Accessory.Settings { type = t, activeParent = main.transform, passiveParent = main.transform }).ToArray();
			return go;
		}

		/// <summary>An enemy's object: its tag, its box and the body a falling block's collision squashes, as the player's.</summary>
		static GameObject EnemyBody(string name)
		{
			var go = new GameObject(name);
			go.tag = "Enemy";
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.8f);
			go.AddComponent<Rigidbody2D>();
			return go;
		}

		/// <summary>An enemy whose model (with its projectile) comes from the graphics set.</summary>
		static GameObject Enemy<T>(string name) where T : Enemy
		{
			GameObject go = EnemyBody(name);
			go.AddComponent<T>().horizontalSpeed = 1f;
			return go;
		}

		/// <summary>An enemy's model in the graphics set: the animated model, with the projectile it shoots.</summary>
		static GameObject EnemyModel(string name)
		{
			GameObject go = CharacterModel(name, null).gameObject;
			ProjectilePrefab projectile = go.AddComponent<ProjectilePrefab>();
			projectile.prefab = Prefab(name + " Projectile", typeof(SpriteRenderer), typeof(Projectile));
			projectile.prefab.tag = "Projectile";
			projectile.hitEffectPrefab = Prefab(name + " Hit", typeof(SpriteRenderer));
			return Engine.Prefab(go);
		}

		static GameObject Enemy()
		{
			GameObject go = EnemyBody("Patrolling Enemy");
			Animator main = CharacterModel("Model", go.transform);
			PatrollingEnemy enemy = go.AddComponent<PatrollingEnemy>();
			enemy.mainAnimator = main;
			enemy.horizontalSpeed = 1f;
			return go;
		}

		/// <summary>The level's end: its Update runs only while the player stands in it, so it starts disabled.</summary>
		static GameObject Gate<T>(string name = "End Game Gate") where T : EndGameGate
		{
			GameObject go = Piece<T>(name, "Area Effect");
			go.GetComponent<T>().enabled = false;
			return go;
		}

		/// <summary>The gate the EndGameGate builds in: closed, open, left and right, in that child order.</summary>
		static GameObject GateGraphic()
		{
			var go = new GameObject("Gate");
			foreach (string part in new[] { "Closed", "Open", "Left", "Right" })
				Make.Add<SpriteRenderer>(part, go.transform).sprite = Make.Sprite("Gate " + part);
			return Engine.Prefab(go);
		}

		/// <summary>The button and trap grounds' graphics carry the animator their code presses.</summary>
		static GroundPrefab Graphic(GroundType type)
		{
			var go = new GameObject(type + " Graphic");
			go.AddComponent<SpriteRenderer>().sprite = Make.Sprite(type + " Graphic");
			go.AddComponent<Animator>();
			return new GroundPrefab { type = type, prefab = Engine.Prefab(go) };
		}

		static GraphicsSet Graphics(Area.Type area)
		{
			GraphicsSet set = ScriptableObject.CreateInstance<GraphicsSet>();
			set.name = area.ToString();
			set.area = area;
			set.groundPrefabs = new[] { Graphic(GroundType.GasTrap), Graphic(GroundType.FireTrap), Graphic(GroundType.ProjectileTrap), Graphic(GroundType.PunchTrigger), Graphic(GroundType.CipherToggle), Graphic(GroundType.CipherGate), Graphic(GroundType.FluidOutflowTrigger) };
			set.fallingGroundObjects = new GraphicsSet.FallingGroundPrefab[0];
			set.suspendedBridges = new GameObject[0];
			set.objectSprites = System.Enum.GetValues(typeof(SpawnableObjectType)).Cast<SpawnableObjectType>()
				.Select(t => new GraphicsSet.ObjectImage { type = t, sprite = Make.Sprite(area + " " + t) }).ToArray();
			set.endGameGate = GateGraphic();
			set.teleportStyles = new[] { Prefab("Teleport Style", typeof(SpriteRenderer)) };
			set.accessories = System.Enum.GetValues(typeof(Accessory.Type)).Cast<Accessory.Type>().Select(CarriedAccessory).ToArray();
			set.enemies = new GraphicsSet.Enemies { stun = EnemyModel("Stun Enemy Model"), longRange = new[] { EnemyModel("Long Range Enemy Model") }, pushing = new[] { EnemyModel("Pushing Enemy Model") } };
			// The trophies' styles, numbered from 1: the game's meshes and the creator's sprites.
			set.trophies = new GraphicsSet.Trophies { texture = new Texture2D(1, 1), meshes = Enumerable.Range(1, 5).Select(i => new GraphicsSet.TrophyMeshes { main = new Mesh(), glow = new Mesh() }).ToArray() };
			set.trophiesCreator = Enumerable.Range(1, 5).Select(i => Make.Sprite(area + " Trophy " + i)).ToArray();
			set.miscImages = new Sprite[0];
			set.miscPrefabs = new GameObject[0];
			set.questSprites = new[] { QuestType.CollectChests, QuestType.DisableTraps, QuestType.KillEnemies }
				.Select(q => new QuestsPopup.QuestSpriteCombo { questType = q, sprite = Make.Sprite(area + " " + q) }).ToArray();
			set.gameMusic = new AudioClip { name = area + " Music" };
			return set;
		}

		// The pets the mansion sells: small fliers buzz about the player, larger ones rest beside it, the rest walk.
		static PetPrefab[] PetPrefabs()
		{
			var logic = new Dictionary<PetType, PetLogicType>
			{
				{ PetType.Butterfly, PetLogicType.FlyingBuzzer }, { PetType.Bat, PetLogicType.FlyingBuzzer },
				{ PetType.Parrot, PetLogicType.FlyingIdler }, { PetType.Dragon, PetLogicType.FlyingIdler },
				{ PetType.Panda, PetLogicType.Walking }, { PetType.Turtle, PetLogicType.Walking }, { PetType.Unicorn, PetLogicType.Walking },
				{ PetType.Cat, PetLogicType.Walking }, { PetType.Elephant, PetLogicType.Walking }, { PetType.Dog, PetLogicType.Walking },
			};
			return logic.Select(l =>
			{
				PetPrefab pet = ScriptableObject.CreateInstance<PetPrefab>();
				pet.name = l.Key.ToString();
				pet.type = l.Key;
				pet.logicType = l.Value;
				pet.ballonsPosition = 0.8f;
				pet.colliderYSize = 0.6f;
				pet.prefab = l.Value == PetLogicType.Walking ? WalkingPetPrefab(pet) : FlyingPetPrefab(pet);
				return pet;
			}).ToArray();
		}

		/// <summary>A flier: the behaviour on the root, the animated model on the child that buzzes or turns.</summary>
		static GameObject FlyingPetPrefab(PetPrefab pet)
		{
			var go = new GameObject(pet.name);
			Animator model = Make.Add<Animator>("Model", go.transform);
			model.gameObject.AddComponent<SpriteRenderer>().sprite = Make.Sprite(pet.name);
			if (pet.logicType == PetLogicType.FlyingBuzzer)
			{
				PetFlyingBuzzer buzzer = go.AddComponent<PetFlyingBuzzer>();
				buzzer.buzzer = model.transform;
				buzzer.flyerAnim = model;
				buzzer.followerYOffset = 1f;
			}
			else
				go.AddComponent<PetFlyingIdler>();
			return Engine.Prefab(go);
		}

		/// <summary>A walker: a character with its model, and the balloons (hidden) it floats down high falls on.</summary>
		static GameObject WalkingPetPrefab(PetPrefab pet)
		{
			var go = new GameObject(pet.name);
			Animator model = CharacterModel("Model", go.transform);
			Animator balloons = Make.Add<Animator>("Balloons", go.transform);
			balloons.transform.localPosition = new Vector3(0f, pet.ballonsPosition);
			balloons.gameObject.SetActive(false);
			PetBalloons petBalloons = balloons.gameObject.AddComponent<PetBalloons>();
			petBalloons.balloonObjects = new[] { Make.Add<SpriteRenderer>("Balloon", balloons.transform).gameObject };
			petBalloons.threadsAnchor = go.transform;
			LineRenderer thread = Make.Add<LineRenderer>("Thread", petBalloons.balloonObjects[0].transform);
			thread.gameObject.AddComponent<RendererSortingLayer>();
			petBalloons.balloonThreads = new[] { thread };
			petBalloons.threadsMaterial = new Material((Shader)null) { name = "Balloon Thread" };
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, pet.colliderYSize);
			go.AddComponent<Rigidbody2D>();
			WalkingPet walker = go.AddComponent<WalkingPet>();
			walker.mainAnimator = model;
			walker.balloons = balloons;
			walker.horizontalSpeed = 1.5f;
			walker.climbingSettings = new ClimbingCharacterComponent.Settings { climbSpeed = 2f };
			walker.pathFinderSettings = new PathfinderCharacterComponent.Settings();
			return Engine.Prefab(go);
		}
	}
}
