using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MapZone : ScriptableObject {
	public Zone.Type type;
	public Area.Type[] areas;
	Zone.Info _info;

	public Zone.Info Info {
		get {
			// Built once on first read, so later changes to type or areas are not reflected.
			_info = _info ?? new Zone.Info(type, areas);
			return _info;
		}
	}

	Resource resource;

	public List<MapArea> Populate(Resource.AreaPrefabItem[] areaItems) {
		var mapAreas = new List<MapArea>();
		// Areas are parented to the first child of the MapCanvas found in the scene; this needs
		// that canvas to exist and have a child.
		var areasParent = FindObjectOfType<MapCanvas>().transform.GetChild(0);
		for (var i = 0; i < areaItems.Length; i++) {
			var areaGo = Instantiate(areaItems[i].prefab, areasParent);
			var rt = areaGo.GetComponent<RectTransform>();
			// The clone copies the prefab's anchored position so each area keeps its place on the
			// map under the new parent.
			rt.anchoredPosition = areaItems[i].prefab.GetComponent<RectTransform>().anchoredPosition;
			var area = areaGo.GetComponent<MapArea>();
			area.area = areaItems[i].area;
			mapAreas.Add(area);
		}
		return mapAreas;
	}

	public static List<GameObject> LoadAreaPrefabs(MapZone zone) {
		var prefabs = new List<GameObject>();
		for (var i = 0; i < zone.areas.Length; i++) {
			var path = string.Format("{0}{1}/{2}", "Map Zones/", zone.type.ToString(), zone.areas[i].ToString());
			prefabs.Add((GameObject) Resources.Load(path));
		}
		return prefabs;
	}

	public Area.Type[] GetAreaPrefabsToLoad() {
		//Always load 2 levels to see the map transition well
		//We can't figure out the history of the transitions, so just load up 2
		//Using Area.LastLevelOf() to figure out the last level in an area causes many bugs because of the moment app was closed and such
		//Find right level groups

		var areasCount = areas.Length;
		var currentArea = Area.FromLevelNumber(Info.SelectedLevel);
		var areasToLoad = new List<Area.Type>();

		//Foreach area within the zone
		for (var i = 0; i < areasCount; i++) {
			areasToLoad.Add(areas[i]); //Add each item always to the list

			// Stops at the current area: later areas are never loaded, earlier ones always are. If
			// no area matches, every area in the zone is returned.
			if (areas[i] == currentArea) {
				//the area that the player is currently on
				if (i == areasCount - 1)
					break; //if last area, don't check for anything, just break;
				if (i < areasCount - 1) {
					areasToLoad.Add(areas[i + 1]); //add the next area always
					// A third area is added only when the selected level is the last of its area
					// and already passed. Example: 5 areas, current at index 1, gives indices 0,
					// 1, 2 and 3.
					if (i < areasCount - 2 &&
					    Info.SelectedLevel == Area.LastLevelOf(currentArea) &&
					    CognitoWrapper.HasLevelBeenPassed(Info.SelectedLevel)) {
						areasToLoad.Add(areas[i + 2]);
					}

					break;
				}
			}
		}

		return areasToLoad.ToArray();
	}

	public static MapZone GetFromAsset(Zone.Type zone) {
		return (MapZone) Resources.Load("Map Zones/" + zone.ToString());
	}

	public static MapZone[] GetGroupFromAssets(params Zone.Type[] zoneTypes) {
		var result = new List<MapZone>();
		foreach (var zoneType in zoneTypes) {
			// None entries are skipped, so the result can be shorter than the input.
			if (zoneType == Zone.Type.None) continue;
			result.Add(GetFromAsset(zoneType));
		}

		return result.ToArray();
	}

	public class Resource {
		public MapZone zone;
		public MapAreaResource[] resourceAreas;
		public AreaPrefabItem[] areaItems;

		int index;

		public Resource(int areaCount) {
			resourceAreas = new MapAreaResource[areaCount];
			areaItems = new AreaPrefabItem[areaCount];
		}

		/// <summary>
		/// Fills slots in call order; more calls than the constructor's areaCount throw
		/// IndexOutOfRangeException.
		/// </summary>
		public void AddItem(MapAreaResource resourceArea, Area.Type area) {
			resourceAreas[index] = resourceArea;
			areaItems[index] = new AreaPrefabItem {area = area, prefab = resourceArea.prefab};
			index++;
		}

		public static void Unload() {
			var resource = ApplicationManager.Instance.mapZoneResource;
			if (resource == null) return;
			var count = resource.resourceAreas.Length;
			for (var i = 0; i < count; i++)
				Resources.UnloadAsset(resource.resourceAreas[i]);

			Resources.UnloadAsset(resource.zone);
			// Cleared so a second Unload returns early.
			ApplicationManager.Instance.mapZoneResource = null;
		}

		public struct AreaPrefabItem {
			public Area.Type area;
			public GameObject prefab;
		}
	}
}
