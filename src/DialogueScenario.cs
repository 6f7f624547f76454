using Gamelogic.Extensions;
using Gamelogic.Extensions.Algorithms;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DialogueScenario : ScriptableObject
{
    public interface IOwner
    {
        DialogueScenario DialogueSettings { get; }
    }

	public enum Type
	{
        /// <summary>
        /// Numbering starts at 1, so an unset type of 0 has no name and would load a window named
        /// "0".
        /// </summary>
        Talk=1,
        ProfessorInforms,
        ProfessorExplains
    }

    [Serializable]
    public struct Item
    {
        public DialogueAvatar.Speaker speaker;
        [TextArea(3, 3)]
        public string text;
        public bool flip;
        public bool hide;
        public bool waitInput;
    }

    public Type type;

    public Item[] scenario;

    public GameObject GetWindowPrefab()
    {
        // Loads the prefab named after the type, for example "Cutscene/Dialogue/Windows/Talk". The
        // result is null if no GameObject is found there.
        var prefab = Resources.Load("Cutscene/Dialogue/Windows/" + type.ToString()) as GameObject;

        return prefab;
    }

    public List<DialogueAvatar> GetAvatars()
	{
        //Load the distinct avatars on the scenario
        //  and put them in a list
        List<DialogueAvatar> avatars = new List<DialogueAvatar>();

        //Get the speakers in the scenario with no duplicates
        //  and add to the avatars list the asset of each speaker
        var items = scenario.Select(i => i.speaker).Distinct().ToArray();
        for (int i = 0; i < items.Length; i++)
        {
            avatars.Add(DialogueAvatar.GetAsset(items[i]));
        }

        return avatars;
	}
}
