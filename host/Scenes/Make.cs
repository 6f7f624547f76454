// Small builders for the scene files made in code: objects, UI controls and blank placeholder art.
using System.Linq;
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
		/// when the parameter changes, as the controller's transitions into a state whose clip shows the panel. When a
		/// bool goes off, the panels whose bool is still on show again, as the controller goes back to their state (a
		/// panel that src hid directly while its bool stayed on comes back). Later calls join the animator's first.</summary>
		public static void Popups(Animator animator, params (int parameter, GameObject panel)[] popups)
		{
			var follow = animator.GetBehaviour<PanelsFollowBools>();
			if (follow == null)
			{
				follow = ScriptableObject.CreateInstance<PanelsFollowBools>();
				follow.parameters = new int[0];
				follow.panels = new GameObject[0];
				UnityEngine.StandIn.Presentation.AddBehaviour(animator, follow);
			}
			follow.parameters = follow.parameters.Concat(popups.Select(p => p.parameter)).ToArray();
			follow.panels = follow.panels.Concat(popups.Select(p => p.panel)).ToArray();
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
				bool closed = false;
				for (int i = 0; i < parameters.Length; i++)
				{
					bool value = animator.GetBool(parameters[i]);
					if (value != last[i] && panels[i] != null)
						panels[i].SetActive(value);
					closed |= last[i] && !value;
					last[i] = value;
				}
				for (int i = 0; i < parameters.Length && closed; i++)
					if (last[i] && panels[i] != null)
						panels[i].SetActive(true);
			}
		}

		/// <summary>A popup's controller: shown while active; the trigger Hide plays its closing clip, whose animation event
		/// Deactivate hides it.</summary>
		public static void PopupAnimator(GameObject popup)
		{
			Animator animator = popup.AddComponent<Animator>();
			UnityEngine.StandIn.Presentation.AddState(animator, "Shown");
			UnityEngine.StandIn.Presentation.AddState(animator, "Hide", 0.3f, "Deactivate");
			UnityEngine.StandIn.Presentation.AddTransition(animator, "Shown", "Hide", "Hide");
		}

		/// <summary>A state whose clip shows the panel while the animator is in it.</summary>
		public class ShownInState : StateMachineBehaviour
		{
			public GameObject panel;

			public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { panel.SetActive(true); }

			public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { panel.SetActive(false); }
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
