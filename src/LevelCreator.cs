/*
 * Keeps the level editor's grid as two jagged matrices of placeholder objects, one for ground and
 * one for objects. Each matrix has 6 columns, and Start gives each column 500 rows before loading
 * the level number stored in PlayerPrefs (default 1). Loading spawns placeholders from the model.
 * Saving rebuilds the model from the matrices plus the quest cells in the scene, then writes it as
 * XML under Resources/Levels. The static methods reach the grid only through the instance set in
 * Awake, so they need a live component that has already run Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Creates the level on the screen from data in LevelData
/// </summary>
public class LevelCreator : MonoBehaviour {
	public bool debug;
	public static bool isMakingHint;

	public GraphicsSet graphics;
	public Canvas hintCanvas;
	public GameObject hintPrototype;

	public Transform groundParent;
	public Transform spawnableObjectsParent;

	public static int LoadedLevel {
		get;
		private set;
	}

	/// <summary>
	/// Indexed [x][y]: x is 0 to 5 and y is 0 to 499 once Start runs. NewObject and NewGround
	/// reject any x above 5.
	/// </summary>
	internal LevelCreationPlaceholder[][] groundMatrix = new LevelCreationPlaceholder[6][];
	internal LevelCreationPlaceholder[][] objectMatrix = new LevelCreationPlaceholder[6][];
	public static bool isCreating = false;


	public static LevelCreator instance;

	private void Awake () {
		instance = this;
		isCreating = true;
		isMakingHint = false;
	}
	public LCPrefabs prefabs;

	public static Model.Level level;

	public const string PP_LevelLoaded = "LastLevelThatsCreated";

	private void Start () {
		// The columns are null until this runs, so any static call made before Start throws.
		for (int i = 0 ; i < groundMatrix.Length ; i++) {
			groundMatrix[i] = new LevelCreationPlaceholder[500];
			objectMatrix[i] = new LevelCreationPlaceholder[500];
		}
		var x = PlayerPrefs.GetInt(PP_LevelLoaded, 1);
		LoadLevel (x);
	}


	public static void Save () {
		Save (PlayerPrefs.GetInt(PP_LevelLoaded, 1));
	}
	public static void Save (int num) {
		PlayerPrefs.SetInt(PP_LevelLoaded, num);

		// Reusing the loaded model keeps fields this method does not rebuild, such as hint.
		Model.Level r = level ?? new Model.Level();


		// wid and hei become the highest column and row holding a ground or object whose type is
		// not None. Together they bound the scan below.
		int wid = 0;
		int hei = 0;
		for (int f = 0; f < instance.groundMatrix.Length; f++)
		{
			for (int i = 0; i < instance.groundMatrix[f].Length; i++)
			{
				if (instance.groundMatrix[f][i] != null && instance.groundMatrix[f][i].groundType != GroundType.None)
				{
					if (f > wid)
						wid = f;
					if (i > hei)
						hei = i;
				}
				if (instance.objectMatrix[f][i] != null && instance.objectMatrix[f][i].objectType != SpawnableObjectType.None)
				{
					if (f > wid)
						wid = f;
					if (i > hei)
						hei = i;
				}
			}
		}
		// For example, if the furthest occupied cells are (3, 2) and (1, 7), then maxX is 4 and
		// maxY is 8. The scan covers 4 by 8 cells, and any non-null cells outside that box are not
		// saved.
		int maxX = wid+1;
		int maxY = hei+1;

		var grounds = new List<Model.Ground>();
		var objects = new List<Model.Object>();

		for (int f = 0; f < maxX; f++)
		{
			for (int i = 0; i < maxY; i++)
			{
				// A cell with an attached model keeps its inspected settings; otherwise a default
				// model is built from the placeholder's type. In both cases the location is
				// overwritten with the cell's own coordinates.
				if (instance.groundMatrix[f][i] != null) {
					Model.Ground t;
					if (instance.groundMatrix[f][i].model != null) {
						t = instance.groundMatrix[f][i].model as Model.Ground;
					} else {
						t = Model.Ground.GroundFromType (instance.groundMatrix [f] [i].groundType);
					}
					t.location = new Coordinates(f, i);
					grounds.Add(t);
				}

				if (instance.objectMatrix[f][i] != null) {
					Model.Object t;
					if (instance.objectMatrix[f][i].model != null) {
						t = instance.objectMatrix[f][i].model as Model.Object;
					} else {
						 t = Model.Object.ObjectFromType (instance.objectMatrix [f] [i].objectType);
					}
					t.location = new Coordinates(f, i);
					objects.Add(t);
				}

			}
		}

		r.ground = grounds.ToArray();
		r.objects = objects.ToArray();
		List<Quest> quests = new List<Quest>();
		// Quests are read from the QuestCell objects in the scene, not from the grid.
		QuestCell[] cells = FindObjectsOfType<QuestCell>();
		foreach (var item in cells)
		{
			var q = Quest.GetQuestForType(item.type);
			q._howMany = item.InputValue;
			quests.Add(q);
		}
		r.quests = quests.ToArray();
		XmlSerializer xmls= new XmlSerializer (typeof(Model.Level));
		// FileMode.Create replaces any earlier file for this level number.
		FileStream f1 = new FileStream(GetPath(num),FileMode.Create);
		xmls.Serialize(f1,r);
		f1.Close();

		level = r;
	}

	public static string GetPath(int levelNumber) {
		return Application.dataPath + "/Resources/Levels/" + levelNumber + ".xml";
	}

	/// <summary>
	/// Unsaved data will be lost. Use Save(num) before calling this.
	/// </summary>
	/// <param name="num"></param>
	public static void Load (int num) {
		PlayerPrefs.SetInt(PP_LevelLoaded, num);
		instance.Unload ();
		instance.LoadLevel (num);
	}

	public static bool LevelExists (int num) {
		return System.IO.File.Exists (GetPath (num));
	}

	/// <summary>
	/// This does not clear the matrices. Load unloads first, and Start calls it while the grid is
	/// still empty.
	/// </summary>
	private void LoadLevel (int num)
	{
		LoadedLevel = num;
		try
		{
			// A level with no file yields an empty model, so a new number starts blank.
			level = ApplicationManager.GetLevelEditor(num);
		}
		catch (FileNotFoundException) {
			level = new Model.Level ();
		}



		if (level.ground != null) {
			foreach (var i in level.ground) {
				Spawn (i.location, prefabs.Ground(i.Type).levelCreationPrefab, i as Inspectable);
			}
			// This runs as a second pass so that every ground placeholder already exists when
			// GroundAt looks it up. The TextMesh then shows the toggle's order.
			foreach (var i in level.ground) {
				if (i.Type == GroundType.CipherToggle) {
					var g = LCErrorMessages.Instance.GroundAt (i.location);
					g.GetComponentInChildren<TextMesh> ().text = (i as Model.CipherToggleGround).order.ToString ();
				}
			}
		}

		if (level.objects != null) {
			foreach (var i in level.objects) {
				Spawn (i.location, prefabs.Object(i.Type).levelCreationPrefab, i as Inspectable);
			}
		}

		if (level.hint != null) {
			// Hint buttons are numbered from 1 in array order and placed on hintCanvas at each
			// hint's coordinates.
			int x = 1;
			foreach (var i in level.hint) {
				GameObject hintPrototypeButton = Instantiate(hintPrototype);
				hintPrototypeButton.SetActive(true);
				hintPrototypeButton.name = "Hint " + x;

				TMPro.TextMeshProUGUI hintPrototypeButtonTMP = hintPrototypeButton.GetComponent<TMPro.TextMeshProUGUI>();
				hintPrototypeButtonTMP.text = x.ToString();

				RectTransform hintPrototypeButtonRT = hintPrototypeButton.GetComponent<RectTransform>();
				hintPrototypeButtonRT.SetParent (hintCanvas.transform);
				hintPrototypeButtonRT.anchoredPosition = i.Coordinates.ToPos ();

				x++;
			}
		}

		LevelCreatorUIManager t = FindObjectOfType<LevelCreatorUIManager> ();
		if (level.quests != null) {
			foreach (var item in level.quests)
			{
				// Quests are rebuilt in the UI, which is where Save reads them back from.
				t.AddQuest(item.Type, item.HowManyForQuest);
			}
		}

	}

	public void Unload () {

		for (int f = 0 ; f < groundMatrix.Length ; f++) {
			for (int i = 0 ; i < groundMatrix[f].Length ; i++) {
				if (groundMatrix[f][i] != null) { Destroy (groundMatrix[f][i].gameObject); groundMatrix[f][i] = null; }
				if (objectMatrix[f][i] != null) { Destroy (objectMatrix[f][i].gameObject); objectMatrix[f][i] = null; }
			}
		}

		// The prototype stays as a child so it can be cloned on the next load.
		foreach (Transform i in hintCanvas.transform) {
			if (i.gameObject != hintPrototype) Destroy (i.gameObject);
		}

		QuestCell[] cells = FindObjectsOfType<QuestCell>();
		foreach (var item in cells)
		{
			// Each quest cell is dismissed through its own X-button handler.
			item.XButtonPressed();
		}

	}

	public static void RemoveObject (Coordinates coor) {
		if (instance.objectMatrix[coor.x][coor.y] != null) {
			Destroy (instance.objectMatrix[coor.x][coor.y].gameObject);
			instance.objectMatrix[coor.x][coor.y] = null;
		}
	}
	

	internal static void NewObject (Coordinates coor, LCPrefabs.ObjectPrefab data) {
		// Only the upper bound of x is checked here; y is used as given.
		if (coor.x > 5) { return; }

		if (instance.objectMatrix[coor.x][coor.y] == null) {
			if (data.type != SpawnableObjectType.None) {
				var obj = Model.Object.ObjectFromType(data.type);
				obj.location = coor;
				instance.Spawn (coor, data.levelCreationPrefab, obj as Inspectable);
			}
		} else {
			// The placeholder is replaced even when the new type matches the old one, which
			// discards its model. NewGround does not do this.
			Destroy (instance.objectMatrix[coor.x][coor.y].gameObject);

			if (data.type != SpawnableObjectType.None) {
				var obj = Model.Object.ObjectFromType(data.type);
				obj.location = coor;
				instance.Spawn (coor, data.levelCreationPrefab, obj as Inspectable);
			}
		}
	}

	public static void RemoveGround (Coordinates coor) {
		if (coor.x >= instance.groundMatrix.Length) { return; }
		if (instance.groundMatrix[coor.x][coor.y] != null) {
			Destroy (instance.groundMatrix[coor.x][coor.y].gameObject);
			instance.groundMatrix[coor.x][coor.y] = null;
		}
	}
	

	public static void NewGround (Coordinates coor, LCPrefabs.GroundPrefab ground) {
		if (coor.x > 5) { return; }

		if (instance.groundMatrix[coor.x][coor.y] == null) {
			if (ground.type != GroundType.None) {
				instance.Spawn(coor, ground.levelCreationPrefab, Model.Ground.GroundFromType(ground.type) as Inspectable);
			}
		} else if (instance.groundMatrix[coor.x][coor.y].groundType != ground.type) {
			Destroy (instance.groundMatrix[coor.x][coor.y].gameObject);

			if (ground.type != GroundType.None) {
				instance.Spawn(coor, ground.levelCreationPrefab, Model.Ground.GroundFromType(ground.type) as Inspectable);
			}
		}
	}

	/// <summary>
	/// The matrix is chosen by the prefab's own placeholder types. Ground wins if both are set, and
	/// a prefab with neither type is destroyed without being stored.
	/// </summary>
	void Spawn (Coordinates coor, GameObject placeholderPrefab, Inspectable ins) {
		var a = Instantiate (placeholderPrefab);
		var b = a.GetComponent<LevelCreationPlaceholder>();
		b.model = ins;
		if (b.groundType != GroundType.None) {
			groundMatrix[coor.x][coor.y] = b;
			a.transform.position = coor.ToPos();
			a.transform.parent = groundParent;
		} else if (b.objectType != SpawnableObjectType.None) {
			objectMatrix[coor.x][coor.y] = b;
			a.transform.position = coor.ToPos();
			a.transform.parent = spawnableObjectsParent;
		} else {
			Destroy (a);
		}
	}
	
	public static bool MouseOutOfBounds {
		get {
			// Only x is tested. The range -0.5 to 5.5 spans the six columns the matrices hold.
			Vector3 mp = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			if (mp.x < -0.5F || mp.x > 5.5F) {
				return true;
			}
			return false;
		}
	}
}
