/*
 * Shared cutscene enums and helpers. The scene map turns the active scene's name back into a
 * Scenes value, which feeds ID building. ID.Get adds a fixed offset, that scene value and the int
 * values of the type and id enums. SetPlayed records such an ID and synchronizes it through the
 * cloud dataset, while WasPlayed answers false.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

using Cutscene.Settings.Stored;

namespace Cutscene
{
	public enum Types
	{
		None,
	}

    public enum Scenes
    {
        None,
        Map,
        Game,
        Mansion,
        TravelLog
    }

	public enum Timing
	{
		OnLevelButtonReached,
        OnSceneLoaded,

		OnLevelPassed,
		OnLevelBegin,

		OnZoneExitReached,
		OnZonePassed,
	}

	public static class Utils
	{
        static public Dictionary<Scenes, string> scenes = new Dictionary<Scenes, string>
        { 
            { Scenes.Map, "Map" },
            { Scenes.Game, "Game" },
            { Scenes.Mansion, "Mansion" },
            { Scenes.TravelLog, "TravelLog" },
        };

        static public Scenes CurrentScene
        {
            get
            {
                // An active scene missing from the map yields the default pair, whose Key is
                // Scenes.None (0).
                return scenes.FirstOrDefault(s => s.Value == SceneManager.GetActiveScene().name).Key;
            }
        }

		#region Stored

		public static bool WasPlayed(this IOwner owner)
		{
			// Always false, so every stored settings asset reports that it may play.
			return false;
		}

		public static void SetPlayed(this IOwner owner)
		{
            // Records the ID first, then asks the manager to synchronize the game progress dataset
            // that holds it.
            CognitoWrapper.SetCutscenePlayed(owner.GetID());
            AmazonManager.CognitoManager.Synchronize(CognitoWrapper.GameProgressDataset, false);
        }

		#endregion

		public static class Enum
		{
			public static T GenericToEnum<T>(T param)
			{
				var type = typeof(T);

				// For an enum the value comes back unchanged; any other type gives its default.
				if (type.IsEnum)
				{
                    return (T)(object)param;
				}
				else
					return default(T);
			}

			public static int GenericToInt<T>(T param)
			{
				var type = typeof(T);

				if (type.IsEnum)
				{
					// Parses the value's name back to its number, for example ID.Base gives 0; the
					// unboxing cast needs an int-backed enum.
					int i = (int)System.Enum.Parse(typeof(T), param.ToString(), true);

					return i;
				}
				else
					return default(int);
			}
		}

		public static class ID
		{
			const int OFFSET = 1000;

			public static int Get<TType, TID>(TType type, TID id)
			{
				if (typeof(TType).IsEnum && typeof(TID).IsEnum)
					return OFFSET + (int)CurrentScene + Enum.GenericToInt(type) + Enum.GenericToInt(id);
				else
					return -1;
			}

            public static int Get<TType>(TType type)
            {
                if (typeof(TType).IsEnum)
                    return OFFSET + (int)CurrentScene + Enum.GenericToInt(type);
                else
                    return -1;
            }
		}
	}
}
