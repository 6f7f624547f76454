// Small builders for the scene files made in code: objects, UI controls and blank placeholder art.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static class Make
	{
		public static GameObject Object(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			return Object(name, parent).AddComponent<T>();
		}

		/// <summary>The scene's orthographic main camera.</summary>
		public static Camera Camera(float size = 5f, Vector3 position = default)
		{
			Camera cam = Add<Camera>("Main Camera");
			cam.tag = "MainCamera";
			cam.orthographicSize = size;
			cam.transform.position = new Vector3(position.x, position.y, -10f);
			return cam;
		}

		/// <summary>A canvas with an event system beside it, as every UI scene has.</summary>
		public static Transform Canvas(string name = "Canvas")
		{
			Add<EventSystem>("EventSystem");
			return Add<Canvas>(name).transform;
		}

		public static Button Button(string name, Transform parent, UnityAction onClick = null)
		{
			Button button = Add<Image>(name, parent).gameObject.AddComponent<Button>();
			if (onClick != null)
				button.onClick.AddListener(onClick);
			return button;
		}

		public static Toggle Toggle(string name, Transform parent, bool isOn = false)
		{
			Toggle toggle = Add<Image>(name, parent).gameObject.AddComponent<Toggle>();
			toggle.isOn = isOn;
			return toggle;
		}

		public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
		{
			TextMeshProUGUI label = Add<TextMeshProUGUI>(name, parent);
			label.text = text;
			return label;
		}

		public static Image Image(string name, Transform parent)
		{
			return Add<Image>(name, parent);
		}

		/// <summary>Panels that a UI animator's controller would open and close: each panel follows its bool parameter
		/// when the parameter changes, as the controller's transitions into a state whose clip shows the panel.</summary>
		public static void Popups(Animator animator, params (int parameter, GameObject panel)[] popups)
		{
			var follow = ScriptableObject.CreateInstance<PanelsFollowBools>();
			follow.parameters = System.Array.ConvertAll(popups, p => p.parameter);
			follow.panels = System.Array.ConvertAll(popups, p => p.panel);
			UnityEngine.StandIn.Presentation.AddBehaviour(animator, follow);
			animator.Play("Idle");
		}

		public class PanelsFollowBools : StateMachineBehaviour
		{
			public int[] parameters;
			public GameObject[] panels;
			public bool[] last;

			public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
			{
				last = last != null && last.Length == parameters.Length ? last : new bool[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
				{
					bool value = animator.GetBool(parameters[i]);
					if (value != last[i] && panels[i] != null)
						panels[i].SetActive(value);
					last[i] = value;
				}
			}
		}

		/// <summary>The scene's loader of the next scene on that object, with its hidden loading screen and bar under the canvas.</summary>
		public static T Loader<T>(GameObject on, Transform canvas) where T : SceneLoader
		{
			T loader = on.AddComponent<T>();
			loader.deleteBeforeLoad = new GameObject[0];
			loader.loadingCanvas = Object("Loading Canvas", canvas, false);
			loader.bar = Add<LoadingBar>("Loading Bar", loader.loadingCanvas.transform);
			loader.bar.barImage = Image("Bar", loader.bar.transform);
			return loader;
		}

		/// <summary>An audio source with a blank clip of that name.</summary>
		public static AudioSource Sound(string name, Transform parent)
		{
			AudioSource source = Add<AudioSource>(name, parent);
			source.clip = new AudioClip { name = name };
			return source;
		}

		/// <summary>Blank placeholder art.</summary>
		public static Sprite Sprite(string name, int size = 100)
		{
			Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}
	}
}
