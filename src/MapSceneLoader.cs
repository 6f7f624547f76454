/*
 * Loads the area prefabs of the loaded map zone from Resources into a new MapZone.Resource kept on
 * ApplicationManager. BeforeLoad does this as a coroutine, yielding on each request and tracking
 * progress. PreloadRaw repeats the same loop without yielding. Paths follow "Map Zones/<zone
 * type>/AreaPrefab<area>".
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapSceneLoader : SceneLoader {
	float myProgress = 0f;

	internal override IEnumerator BeforeLoad() {
		yield return StartCoroutine(base.BeforeLoad());

		Map.ForceUpdateInfo();
		var mapZone = MapZone.GetFromAsset(Zone.Loaded);

		var areasToLoad = new Queue<Area.Type>(mapZone.GetAreaPrefabsToLoad());
		// The step is based on the zone's total areas rather than the queued count, so progress is
		// forced to 1 after the loop.
		var progressIncrement = 1f / mapZone.areas.Length;

		ApplicationManager.Instance.mapZoneResource = new MapZone.Resource(areasToLoad.Count);
		while(areasToLoad.Any()) {
			var area = areasToLoad.Dequeue();

			string path = string.Format("{0}{1}/{2}",
				"Map Zones/",
				mapZone.type.ToString(), // zone folder
				"AreaPrefab" + area.ToString());

			var request = Resources.LoadAsync<MapAreaResource>(path);

			yield return request;

			var prefab = (MapAreaResource)request.asset;

			ApplicationManager.Instance.mapZoneResource.AddItem(prefab, area);

			myProgress += progressIncrement;
		}

		myProgress = 1f;

		yield break;
	}

	public override float BeforeLoadProgress {
		get {
			// The base load counts for 10% and this loader for 90%, e.g. base 1 and own 0.5 give
			// 0.1 + 0.45 = 0.55.
			return base.BeforeLoadProgress * 0.1f + myProgress * 0.9f;
		}
	}

	public static void PreloadRaw() {
		Map.ForceUpdateInfo();
		var mapZone = MapZone.GetFromAsset(Zone.Loaded);

		var areasToLoad = new Queue<Area.Type>(mapZone.GetAreaPrefabsToLoad());

		ApplicationManager.Instance.mapZoneResource = new MapZone.Resource(areasToLoad.Count);
		while(areasToLoad.Any()) {
			var area = areasToLoad.Dequeue();

			string path = string.Format("{0}{1}/{2}",
				"Map Zones/",
				mapZone.type.ToString(), // zone folder
				"AreaPrefab" + area.ToString());

			var request = Resources.LoadAsync<MapAreaResource>(path);

			// The asset is read without yielding on the request, so the method can be called
			// outside a coroutine.
			var prefab = (MapAreaResource)request.asset;
			ApplicationManager.Instance.mapZoneResource.AddItem(prefab, area);
		}
	}
}
