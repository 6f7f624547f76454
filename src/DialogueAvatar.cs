/*
 * Holds a dialogue speaker's sprite and text colour, loaded from Resources by speaker name.
 */
using UnityEngine;

public class DialogueAvatar : ScriptableObject
{
	public Speaker speaker;
	public Sprite sprite;
	public Color textColor = Color.white;
	public enum Speaker{
		None,
		Professor,
		Elza,
		ProfessorInforms,
		ProfessorExplains
	}
	
	public static DialogueAvatar GetAsset(Speaker speaker)
	{
		// Speaker.Elza loads "Cutscene/Dialogue/Avatars/Elza", and Resources.Load returns null if
		// there is no such asset.
		return Resources.Load<DialogueAvatar>("Cutscene/Dialogue/Avatars/" + speaker.ToString());
	}
}
