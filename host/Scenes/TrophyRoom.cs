/*
 * Builds the TrophyRoom scene in code and the zone and statue assets it loads. Register hooks
 * Build to the scene name and, inside an Engine.Build callback, creates one ZoneInitializer per
 * zone and one StatueInitializer per area of that zone. Each statue prefab lays its pieces out on
 * a circle, and it and its parts get Animators whose states, triggers and curves come from
 * Presentation. Build then assembles the scene: audio, a cutscene manager, a Cycle that scrolls
 * through statue points, zone and area titles, and the buttons that switch zones or close the
 * room.
 */
using System.Collections.Generic;
using TrophyRoom;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>The scene "TrophyRoom", as its scene file would hold it, with the zone and statue assets it loads.</summary>
	public static class TrophyRoomBuilder
	{
		// The areas of each zone, used when the map's own zone asset ("Map Zones/<zone>") is not registered.
		static readonly Dictionary<Zone.Type, Area.Type[]> ZoneAreas = new Dictionary<Zone.Type, Area.Type[]>
		{
			{ Zone.Type.Zone1, new[] { Area.Type.Egypt, Area.Type.Templars, Area.Type.China, Area.Type.Aztec, Area.Type.Pompeii, Area.Type.Champa } },
			{ Zone.Type.Zone2, new[] { Area.Type.Goldmine, Area.Type.Vikings, Area.Type.Jurassic, Area.Type.IceAge, Area.Type.Atlantis } },
			{ Zone.Type.Zone3, new[] { Area.Type.Tortuga, Area.Type.Africa, Area.Type.Babylon, Area.Type.Celtic, Area.Type.RapaNui } },
			{ Zone.Type.Halloween, new[] { Area.Type.Halloween } },
			{ Zone.Type.Christmas, new[] { Area.Type.Christmas } },
		};

		public static void Register()
		{
			Engine.RegisterScene("TrophyRoom", Build);
			// The assets are created inside a callback handed to Engine.Build rather than here, so
			// the Resources.Load below looks up map zones when that callback runs.
			Engine.Build(() =>
			{
				foreach (KeyValuePair<Zone.Type, Area.Type[]> zone in ZoneAreas)
				{
					// A registered map zone asset takes priority; ZoneAreas is used only when the
					// lookup returns null.
					MapZone mapZone = Resources.Load<MapZone>("Map Zones/" + zone.Key);
					if (mapZone == null)
					{
						mapZone = ScriptableObject.CreateInstance<MapZone>();
						mapZone.name = zone.Key.ToString();
						mapZone.type = zone.Key;
						// The fallback zone holds the dictionary's own array, not a copy.
						mapZone.areas = zone.Value;
					}

					ZoneInitializer zoneInitializer = ScriptableObject.CreateInstance<ZoneInitializer>();
					zoneInitializer.name = zone.Key.ToString();
					zoneInitializer.mapZone = mapZone;
					zoneInitializer.background = Make.Sprite("Background " + zone.Key);
					// For example, "TrophyRoom/Zones/Zone1" with the sprite "Background Zone1".
					Engine.RegisterAsset("TrophyRoom/Zones/" + zone.Key, zoneInitializer);

					// The areas come from the loaded asset when there is one, so the statues
					// follow its list rather than ZoneAreas.
					foreach (Area.Type area in mapZone.areas)
					{
						StatueInitializer statue = ScriptableObject.CreateInstance<StatueInitializer>();
						statue.name = area.ToString();
						statue.prefab = StatuePrefab(area);
						// The hue is the area's enum value divided by 20: an area whose value is 5
						// gets hue 0.25, light at saturation 0.3 and value 0.9, dark at 0.6 and
						// 0.3.
						statue.backgroundColors = new Statue.ColorSettings { light = Color.HSVToRGB((int)area / 20f, 0.3f, 0.9f), dark = Color.HSVToRGB((int)area / 20f, 0.6f, 0.3f) };
						// For example, "TrophyRoom/Statues/Zone1/Egypt".
						Engine.RegisterAsset("TrophyRoom/Statues/" + zone.Key + "/" + area, statue);
					}
				}
			});
		}

		/// <summary>A statue: one child per trophy piece, then the whole statue, then its core.</summary>
		static GameObject StatuePrefab(Area.Type area)
		{
			// One piece per trophy level of the area; with zero levels the loop never runs, so the
			// division by count is never reached.
			int count = Area.Info.TrophyLevels[area].Length;
			GameObject root = Make.Object("Statue " + area);
			var pieces = new StatuePiece[count];
			for (int i = 0; i < count; i++)
			{
				// With 4 pieces the angles are 0, π/2, π and 3π/2: pieces sit 0.5 from the centre,
				// start 3 away, and get axis rotations 0, 45, 90 and 135.
				float angle = i * Mathf.PI * 2f / count;
				Transform piece = Make.Object("Piece " + (i + 1), root.transform).transform;
				piece.localPosition = new Vector3(Mathf.Cos(angle) * 0.5f, Mathf.Sin(angle) * 0.5f, 0);
				Parts(piece, "Piece " + area + " " + (i + 1));
				pieces[i] = new StatuePiece { startingPosition = new Vector2(Mathf.Cos(angle) * 3f, Mathf.Sin(angle) * 3f), axisRotation = 45f * i };
			}

			GameObject whole = Make.Object("Whole", root.transform);
			// The whole statue uses the art "Statue <area>", while pieces use "Piece <area> <n>".
			Transform main = Parts(whole.transform, "Statue " + area);
			ParticleSystem glitter = Make.Add<ParticleSystem>("glitter", main);
			glitter.gameObject.SetActive(false);
			ParticleSystem burst = Make.Add<ParticleSystem>("burst", main);
			Make.Add<ParticleSystem>("burstSmoke", burst.transform);
			burst.gameObject.SetActive(false);
			// The whole statue's main, with its glitter and burst, starts hidden.
			main.gameObject.SetActive(false);
			Make.Object("Core", root.transform);

			// The statue's controller: it churns until trigger Swirl, whose clip ends with the pieces in place.
			Animator animator = root.AddComponent<Animator>();
			Presentation.AddState(animator, "Churn");
			Presentation.AddState(animator, "Swirl", 1f);
			Presentation.AddCurve(animator, "Swirl", "IsInPlace");
			Presentation.AddTransition(animator, null, "Swirl", "Swirl");
			// The pieces array is in the same order as the "Piece n" children.
			Statue statue = root.AddComponent<Statue>();
			statue.pieces = pieces;
			return Engine.Prefab(root);
		}

		/// <summary>The "main" child that shows a piece or the whole statue, with its gloss and glow below it. Its controller:
		/// triggers LightUp and Gloss play their clips, which end with HasLitUp and HasGlossedOver on.</summary>
		static Transform Parts(Transform parent, string art)
		{
			Transform main = Make.Object("main", parent).transform;
			// The gloss child uses the art's name with " gloss" appended.
			Make.Add<SpriteRenderer>("gloss", main).sprite = Make.Sprite(art + " gloss");
			Make.Object("glow", main);
			SpriteRenderer renderer = main.gameObject.AddComponent<SpriteRenderer>();
			renderer.sprite = Make.Sprite(art);
			// Each renderer gets its own material, whose main texture is the sprite's texture and
			// whose _TintColor is white.
			renderer.material = new Material(Shader.Find("Sprites/Default"));
			renderer.material.mainTexture = renderer.sprite.texture;
			renderer.material.SetColor("_TintColor", Color.white);
			Animator animator = main.gameObject.AddComponent<Animator>();
			Presentation.AddState(animator, "Idle");
			foreach (string state in new[] { "LightUp", "Gloss" })
			{
				// LightUp and Gloss each get a 0.5 clip and a transition fired by a trigger of the
				// same name.
				Presentation.AddState(animator, state, 0.5f);
				Presentation.AddTransition(animator, null, state, state);
			}
			Presentation.AddCurve(animator, "LightUp", "HasLitUp");
			Presentation.AddCurve(animator, "Gloss", "HasGlossedOver");
			return main;
		}

		static void Build()
		{
			Make.Camera();
			Transform canvas = Make.Canvas();

			TrophyRoomAudio audio = Make.Add<TrophyRoomAudio>("TrophyRoomAudio");
			audio.mixer = new AudioMixer();
			audio.music = Make.Add<AudioSource>("Music", audio.transform);
			// An empty clip named TrophyRoomMusic.
			audio.music.clip = new AudioClip { name = "TrophyRoomMusic" };
			audio.bigButtonSound = Make.Add<AudioSource>("BigButton", audio.transform);
			audio.smallButtonSound = Make.Add<AudioSource>("SmallButton", audio.transform);
			audio.closeButtonSound = Make.Add<AudioSource>("CloseButton", audio.transform);

			CutsceneManagerTrophyRoom cutscenes = Make.Add<CutsceneManagerTrophyRoom>("CutsceneManager");

			Image background = Make.Image("Background", canvas);
			Image vignette = Make.Image("Vignette", canvas);

			// The cycle holds a scroll whose content gets one point per statue.
			GameObject cycleObject = Make.Object("Cycle", canvas);
			cycleObject.AddComponent<RectTransform>();
			ScrollRect scroll = Make.Add<ScrollRect>("Scroll", cycleObject.transform);
			scroll.vertical = false;
			scroll.content = Make.Add<RectTransform>("Content", scroll.transform);

			// The point has no parent; it becomes the Cycle's item prefab below.
			GameObject point = Make.Object("Point");
			point.AddComponent<RectTransform>();

			// Its controller's Appear state lets a statue be focused once it ends (HasAppeared).
			CutscenesBuilder.Portal(cycleObject.AddComponent<Animator>());
			Cycle cycle = cycleObject.AddComponent<Cycle>();
			cycle.itemPrefab = Engine.Prefab(point).GetComponent<RectTransform>();
			cycle.itemCount = 0;
			// Cycle starts with no items; the content gets its points later.
			cycle.cycleThreshold = 3000;
			cycle.tintMaterial = new Material(Shader.Find("Tinted"));
			cycle.background = background;
			cycle.vignette = new[] { vignette };
			cycle.fade = Make.Add<SpriteRenderer>("Fade");
			cycle.fade.sprite = Make.Sprite("Fade");
			cycle.zoneTitle = Make.Text("ZoneTitle", canvas);
			cycle.areaTitle = Make.Text("AreaTitle", canvas);
			// The zone buttons load the previous or next zone and also play the small button
			// sound.
			cycle.previousZoneButton = Make.Button("PreviousZone", canvas, cycle.ZonePreviousLoad);
			cycle.previousZoneButton.onClick.AddListener(audio.PlaySmallButton);
			cycle.nextZoneButton = Make.Button("NextZone", canvas, cycle.ZoneNextLoad);
			cycle.nextZoneButton.onClick.AddListener(audio.PlaySmallButton);
			// Here the close button only plays its sound; the cutscene builder receives the button
			// next.
			cycle.closeButton = Make.Button("Close", canvas, audio.PlayCloseButton);
			CutscenesBuilder.AddTrophyRoom(cutscenes, cycle.closeButton.gameObject);

			// The close button loads the map through the scene's loader.
			Make.Loader<MapSceneLoader>(Make.Object("SceneLoader"), null);
		}
	}
}
