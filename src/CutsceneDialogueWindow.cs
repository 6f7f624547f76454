/*
 * Shows cutscene dialogue in an animated panel and writes its text one character per update. Open,
 * Close, Hide and Unhide set animator parameters, and isHidden tracks whether the panel has been
 * hidden. IsInteractable requires the object to be active, not hidden, and shown according to the
 * animator. Write loads the full string, hides every character and switches the text state machine
 * to Writting. That state then reveals more characters until it moves to ShownInFull.
 */
using UnityEngine;
using UnityEngine.UI;
using Gamelogic.Extensions;
using TMPro;

public class CutsceneDialogueWindow : MonoBehaviour
{
	public Image iconPlaceholder;
	public TextMeshProUGUI titleText;
	public TextMeshProUGUI dialogueText;
	public Animator mainPanel;
	public RectTransform avatarFlipper;
	
	internal bool isHidden = false;
	private int currentTextCount;

	public StateMachine<TextState> textSMachine = new StateMachine<TextState>();
		
	public void Open()
	{
		mainPanel.SetBool(Strings.AnimatorParameters.CutsceneDialogue, true);
	}

	public void Close()
	{
		// Clears the hidden flag so that a later Open starts from an unhidden panel.
		mainPanel.SetBool(Strings.AnimatorParameters.IsHidden, false);
		mainPanel.SetBool(Strings.AnimatorParameters.CutsceneDialogue, false);
		isHidden = false;
	}

	public void Hide()
	{
		mainPanel.SetBool(Strings.AnimatorParameters.IsHidden, true);
		mainPanel.SetTrigger(Strings.AnimatorParameters.Disappear);
		// Resets the opposite trigger so that a pending Appear cannot fire after Disappear.
		mainPanel.ResetTrigger(Strings.AnimatorParameters.Appear);
		isHidden = true; 
	}

	public void Unhide()
	{
		mainPanel.SetTrigger(Strings.AnimatorParameters.Appear);
		mainPanel.ResetTrigger(Strings.AnimatorParameters.Disappear);
		isHidden = false; 
	}
	
	public bool IsShown
	{
		// Read back from the animator, so it depends on the controller setting this bool.
		get { return mainPanel.GetBool(Strings.AnimatorParameters.CutsceneDialogueIsShown); }
	}

	public bool IsInteractable
	{
		get { return gameObject.activeInHierarchy && !isHidden && IsShown; }
	}

	void Awake()
	{
		SetupTextSMachine();
	}

	public enum TextState
	{
		None,
		Writting,
		ShownInFull
	}
	
	public bool IsWrittingText
	{
		get { return textSMachine.CurrentState == TextState.Writting; }
	}
	
	public bool TextIsShownInFull
	{
		get { return textSMachine.CurrentState == TextState.ShownInFull; }
	}


	public void Write(string text, Color color)
	{
		
		// Clearing first and setting maxVisibleCharacters to 0 before assigning the text keeps the
		// new string hidden until the writing state reveals it.
		dialogueText.text = string.Empty;
		dialogueText.maxVisibleCharacters = 0;
		dialogueText.text = text;
		dialogueText.color =  color;
		currentTextCount = text.Length;
		textSMachine.CurrentState = TextState.Writting;
	}
	
	public void ShowFullText()
	{
		// Leaving Writting runs its exit callback, which reveals every character at once.
		textSMachine.CurrentState = TextState.ShownInFull;
	}

	public void ResetText()
	{
		dialogueText.text = string.Empty;
		currentTextCount = 0;
	}

	private void SetupTextSMachine()
	{
		var counter = 0;
		textSMachine.AddState(TextState.Writting,
			() =>
			{
				counter = 0;
			},
			() =>
			{
				// One more character is revealed per update. For a 5-character text, counter
				// values 0 to 5 give 0 to 5 visible characters, and at 5 the state switches to
				// ShownInFull.
				var visibleCharacters = counter % (currentTextCount + 1);
				dialogueText.maxVisibleCharacters = visibleCharacters;
				if (visibleCharacters >= currentTextCount)
				{
					textSMachine.CurrentState = TextState.ShownInFull;
				}
				counter++;
			},
			() =>
			{
				// The exit callback shows the whole text, whether writing finished or ShowFullText
				// cut it short.
				dialogueText.maxVisibleCharacters = currentTextCount;
			});
		textSMachine.AddState(TextState.ShownInFull);
		textSMachine.AddState(TextState.None);
		textSMachine.CurrentState = TextState.None;
	}
}
