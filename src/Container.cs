using System;
using System.Collections.Generic;
using UnityEngine;
using SerializerFree;
/// <summary>
/// This class is responsable to save events, scores, areas and zones in the player account using cloud.
/// </summary>
[Serializable]
public class Container
{
	/// <summary>
	/// Dictionary with the items names and the quantity of each item.
	/// </summary>
	public Dictionary<string, int> Inventory;

	/// <summary>
	/// Dictionary with the names of the items and the time that it was purchased.
	/// </summary>
	public Dictionary<string, DateTime> Timers;

	/// <summary>
	/// Dictionary with the facebook codition names and false if its the first time or true if its not the first time.
	/// </summary>
	public Dictionary<string, bool> FacebookConditions;

	/// <summary>
	/// Dictionary that contains the level numbers and the values of the score and stars achived in the all levels.
	/// </summary>
	public Dictionary<int, ScoreStars> Levels;

	/// <summary>
	/// List to contain all areas opened by the player.
	/// </summary>
	public List<Area.Type> Areas;

	/// <summary>
	/// List to contain all the pets that the player owns.
	/// </summary>
	public List<PetType> Pets;

	/// <summary>
	/// Dictionary to contain the ids of the Trophies that the player destroyed.
	/// </summary>
	public Dictionary<Area.Type, List<int>> Trophies;

	/// <summary>
	/// Dictionary to contain the ids of the Trophies to show in the mansion.
	/// </summary>
	public Dictionary<Area.Type, List<int>> TrophiesToShowInMansion;

	/// <summary>
	/// The state of the Trophy Tutorial.
	/// </summary>
	public TrophiesTutorialState TrophyTutorialState;

	/// <summary>
	/// List to contain the ids of cutscenes that the player played.
	/// </summary>
	public List<int> PlayedCutscenes;

	/// <summary>
	/// Contains the information about the zones that the player is playing.
	/// </summary>
	public Zone.Prefs.Cognito ZonesInfo;

	/// <summary>
	/// Every collection starts empty so Merge and callers can read counts and keys without null
	/// checks.
	/// </summary>
	public Container()
	{
		Inventory = new Dictionary<string, int>();
		Timers = new Dictionary<string, DateTime>();
		FacebookConditions = new Dictionary<string, bool>();
		Levels = new Dictionary<int, ScoreStars> ();
		Areas = new List<Area.Type> ();
		Pets = new List<PetType> ();
		Trophies = new Dictionary<Area.Type, List<int>> ();
		TrophiesToShowInMansion = new Dictionary<Area.Type, List<int>> ();
		PlayedCutscenes = new List<int>();
		ZonesInfo = new Zone.Prefs.Cognito ();
	}

	public void Merge(Container otherContainer) {

		//takes the local data and merges the other container into it
		string identityKey = AmazonManager.Credentials.GetIdentityId();
		// When a local save exists for this identity, this object's fields are replaced by it, so
		// "this" side of the merge is local data, not what the object held.
		if (PlayerPrefs.HasKey (identityKey)) 
		{
			Container localContainer = Serializer.Deserialize<Container>(PlayerPrefs.GetString(identityKey));

			Inventory = localContainer.Inventory;
			Timers = localContainer.Timers;
			FacebookConditions = localContainer.FacebookConditions;
			Levels = localContainer.Levels;
			Areas = localContainer.Areas;
			Pets = localContainer.Pets;
			Trophies = localContainer.Trophies;
			TrophiesToShowInMansion = localContainer.TrophiesToShowInMansion;
			TrophyTutorialState = localContainer.TrophyTutorialState;
			PlayedCutscenes = localContainer.PlayedCutscenes;
			ZonesInfo = localContainer.ZonesInfo;
		}

		// True only when local has strictly more levels than the other copy; equal counts let the
		// other copy win inventory counts and levels.
		bool okToEsteem = this.Levels.Count > otherContainer.Levels.Count;

		//1. Inventory
		foreach (var key in otherContainer.Inventory.Keys) 
		{
			if(!Inventory.ContainsKey(key))
			{
				Inventory.Add (key, otherContainer.Inventory[key]);
			} 
			else 
			{
				// Existing keys keep the local count only when local is ahead on levels; otherwise
				// the other copy's count overwrites it.
				if(!okToEsteem)
					Inventory[key] = otherContainer.Inventory[key];
			}
		}

		//2. Timers
		if(otherContainer.Timers.ContainsKey("ENERGY_UNLIMITED_1"))
		{
			// The later expiry wins; for example local 10:00 and other 12:00 keeps 12:00.
			if(Timers.ContainsKey("ENERGY_UNLIMITED_1"))
				Timers["ENERGY_UNLIMITED_1"] = Timers["ENERGY_UNLIMITED_1"] >= otherContainer.Timers["ENERGY_UNLIMITED_1"] ?
				                            Timers["ENERGY_UNLIMITED_1"] : otherContainer.Timers["ENERGY_UNLIMITED_1"]; 
			else
				Timers.Add("ENERGY_UNLIMITED_1", otherContainer.Timers["ENERGY_UNLIMITED_1"]);
		}

		//3 FacebookConditions
		foreach (var key in otherContainer.FacebookConditions.Keys) {
			// Local values win on shared keys; only missing conditions are copied.
			if(!FacebookConditions.ContainsKey(key))
			{
				FacebookConditions.Add (key, otherContainer.FacebookConditions[key]);
			}
		}

		//4. Levels
		if (!okToEsteem) {
			Levels = otherContainer.Levels;
			// Stars from the other copy replace local progress, so any pending star change is
			// dropped.
			ApplicationManager.Instance.StarsChanged = null;
		}

		//5. Areas
		Areas = Areas.Count > otherContainer.Areas.Count ? Areas : otherContainer.Areas;

		//6. Pets
		foreach (var pet in otherContainer.Pets) 
		{
			// Union without duplicates; local order first, then new pets in the other copy's
			// order.
			if (!Pets.Contains (pet))
				Pets.Add (pet);
		}

		//7. Trophies
		foreach (var area in otherContainer.Trophies.Keys) 
		{
			// The other copy's list is added by reference, so it is shared between both containers
			// after the merge.
			if(!Trophies.ContainsKey(area))
				Trophies.Add(area, otherContainer.Trophies[area]);
			else
			{
				foreach(var trophy in otherContainer.Trophies[area])
				{
					if(!Trophies[area].Contains(trophy))
						Trophies[area].Add(trophy);
				}
			}
		}

		//8. TrophiesToShowInMansion
		foreach (var area in otherContainer.TrophiesToShowInMansion.Keys) 
		{
			// Same union rule as Trophies; ids already present are not added twice.
			if(!TrophiesToShowInMansion.ContainsKey(area))
				TrophiesToShowInMansion.Add(area, otherContainer.TrophiesToShowInMansion[area]);
			else
			{
				foreach(var trophy in otherContainer.TrophiesToShowInMansion[area])
				{
					if(!TrophiesToShowInMansion[area].Contains(trophy))
						TrophiesToShowInMansion[area].Add(trophy);
				}
			}
		}

		//9. TrophyTutorialState
		TrophyTutorialState = (int)TrophyTutorialState > (int)otherContainer.TrophyTutorialState ? TrophyTutorialState : otherContainer.TrophyTutorialState;

		//10. PlayedCutscenes
		PlayedCutscenes = PlayedCutscenes.Count > otherContainer.PlayedCutscenes.Count ? PlayedCutscenes : otherContainer.PlayedCutscenes;

		//11. ZonesInfo
		foreach(var zoneInfo in otherContainer.ZonesInfo.currentLevels)
		{
			// On shared zone keys the other copy's value always wins, unlike Levels.
			if(!ZonesInfo.currentLevels.ContainsKey(zoneInfo.Key))
			{
				ZonesInfo.currentLevels.Add(zoneInfo.Key, otherContainer.ZonesInfo.currentLevels[zoneInfo.Key]);
			}
			else
			{
				ZonesInfo.currentLevels[zoneInfo.Key] = zoneInfo.Value;
			}
		}

		// These flags always come from the other copy, whatever the local values are.
		ZonesInfo.loaded = otherContainer.ZonesInfo.loaded;
		ZonesInfo.returnTo = otherContainer.ZonesInfo.returnTo;
	}
}
