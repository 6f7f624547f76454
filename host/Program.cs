// The start: does the engine's part for the game's scripts. It registers every scene builder and the assets the
// code loads from Resources, loads the first scene ("Loading"), then reads typed commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Start();
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				Console.WriteLine("> " + line);
				if (line == "quit")
					break;
				try
				{
					Execute(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
				}
			}
			PlayerPrefs.Save();
			return 0;
		}

		/// <summary>Resets the engine, registers the scenes and assets and loads the first scene.</summary>
		public static void Start()
		{
			Engine.Reset();
			Scenes.Register();
			SceneManager.LoadScene("Loading");
			Engine.Frame();
		}

		public static void Execute(string line)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "run":
					Engine.Run(Number(words[1]));
					break;
				case "click":
					GameObject target = Find(rest);
					if (target == null)
						Console.WriteLine("! nothing named " + rest);
					else if (!Pointer.Click(target))
						Console.WriteLine("! " + rest + (EventSystem.current == null ? ": the EventSystem is off, no UI event sent" : " did not take the click"));
					Engine.Frame();
					break;
				case "tap":
					Tap(new Vector2(Number(words[1]), Number(words[2])));
					break;
				case "rightclick":
					RightClick(new Vector2(Number(words[1]), Number(words[2])));
					break;
				case "drag":
					Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
					break;
				case "key":
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
					InputState.Key(key, true);
					Engine.Frame();
					InputState.Key(key, false);
					Engine.Frame();
					break;
				case "scene":
					SceneManager.LoadScene(rest);
					Engine.Frame();
					break;
				case "type":
					GameObject box = Find(words[1]);
					string typed = rest.Substring(words[1].Length).Trim();
					if (box?.GetComponent<UnityEngine.UI.InputField>() is UnityEngine.UI.InputField field)
					{
						field.text = typed;
						field.onEndEdit.Invoke(typed);
					}
					else if (box?.GetComponent<UnityEngine.UI.Dropdown>() is UnityEngine.UI.Dropdown dropdown)
						dropdown.value = dropdown.options.FindIndex(o => o.text == typed);
					else if (box?.GetComponent<uCPf.ColorPicker>() is uCPf.ColorPicker picker && ColorUtility.TryParseHtmlString("#" + typed, out Color color))
						picker.color = color;
					else
						Console.WriteLine("! no text field, dropdown or colour picker (hex colour) named " + words[1]);
					Engine.Frame();
					break;
				case "screen":
					Console.Write(Screen());
					break;
				default:
					Console.WriteLine("! commands: run S, click NAME, tap X Y, rightclick X Y, drag X1 Y1 X2 Y2, key NAME, type NAME TEXT, scene NAME, screen, quit");
					break;
			}
		}

		static float Number(string word)
		{
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		static Vector2 ToScreen(Vector2 world)
		{
			Camera cam = Camera.main;
			return cam == null ? world : (Vector2)cam.WorldToScreenPoint(new Vector3(world.x, world.y, 0));
		}

		/// <summary>A touch (and a left click) at a world point, through the main camera.</summary>
		public static void Tap(Vector2 world)
		{
			Vector2 screen = ToScreen(world);
			InputState.Mouse(screen);
			InputState.Touch(screen, TouchPhase.Began);
			InputState.MouseButton(0, true);
			Pointer.PressOnNothing();
			Engine.Frame();
			InputState.Touch(screen, TouchPhase.Ended);
			InputState.MouseButton(0, false);
			Engine.Frame();
		}

		/// <summary>The right mouse button pressed for a frame at a world point, then released.</summary>
		public static void RightClick(Vector2 world)
		{
			InputState.Mouse(ToScreen(world));
			InputState.MouseButton(1, true);
			Pointer.PressOnNothing();
			Engine.Frame();
			InputState.MouseButton(1, false);
			Engine.Frame();
		}

		/// <summary>A finger moved between two world points, a frame a step: touches and mouse for the code that polls
		/// input, and pointer drag events for the topmost active drag handler.</summary>
		public static void Drag(Vector2 fromWorld, Vector2 toWorld)
		{
			const int steps = 10;
			Vector2 from = ToScreen(fromWorld), to = ToScreen(toWorld);
			GameObject handler = Engine.AllGameObjects(false).LastOrDefault(go => go.GetComponent<IDragHandler>() != null);
			InputState.Mouse(from);
			InputState.Touch(from, TouchPhase.Began);
			InputState.MouseButton(0, true);
			if (handler == null)
				Pointer.PressOnNothing();
			Engine.Frame();
			int step = 0;
			Action move = () =>
			{
				Vector2 at = Vector2.Lerp(from, to, ++step / (float)steps);
				InputState.Mouse(at);
				InputState.Touch(at, TouchPhase.Moved);
				Engine.Frame();
			};
			if (handler != null && !Pointer.Drag(handler, from, to, steps, 0, move))
				Console.WriteLine("! the EventSystem is off, no UI drag event sent");
			while (step < steps)
				move();
			InputState.Touch(to, TouchPhase.Ended);
			InputState.MouseButton(0, false);
			Engine.Frame();
		}

		/// <summary>The active object of that name, or whose path ends with it; clickable ones first.</summary>
		public static GameObject Find(string nameOrPath)
		{
			List<GameObject> found = Engine.AllGameObjects(false).Where(go => go.name == nameOrPath || Path(go).EndsWith("/" + nameOrPath)).ToList();
			return found.FirstOrDefault(Pointer.IsClickable) ?? found.FirstOrDefault();
		}

		static string Path(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				path = t.name + "/" + path;
			return "/" + path;
		}

		/// <summary>The active scene, its visible texts and its clickable objects.</summary>
		public static string Screen()
		{
			List<GameObject> active = Engine.AllGameObjects(false);
			var text = new System.Text.StringBuilder();
			text.AppendLine("scene: " + SceneManager.GetActiveScene().name);
			foreach (GameObject go in active)
			{
				string shown = go.GetComponent<TMPro.TMP_Text>()?.text ?? go.GetComponent<UnityEngine.UI.Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
				if (!string.IsNullOrEmpty(shown))
					text.AppendLine("  text " + go.name + ": " + shown.Replace("\n", " | "));
			}
			text.AppendLine("  buttons: " + string.Join(", ", active.Where(Pointer.IsClickable).Select(go => go.name)));
			return text.ToString();
		}
	}
}
