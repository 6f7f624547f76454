/*
 * Plays a list of dialogue items through one instantiated window. Setup creates the window under
 * the dialogue canvas, builds one Avatar per speaker and stores the items. It also subscribes to
 * cutscene touches and input holders. After StartDialogue, Update drives the state machine from
 * Starting through InProgress and Ending to None. An item advances once its text is fully written
 * and either its time has passed or its awaited input has arrived. A touch can finish the text or
 * advance early. Leaving Ending unsubscribes everything Setup subscribed.
 */
using Gamelogic.Extensions;
using System.Linq;
using TMPro;
using UnityEngine;

public class CutsceneDialogues : MonoBehaviour
{
    private CutsceneDialogueWindow window;
    public  Avatar[] avatars; 
    /// <summary>
    /// Position in Scenario; only IterateDialogue moves it, and it ends at Scenario.Length.
    /// </summary>
    private int index;
    /// <summary>
    /// Absolute Time.time after which an item that does not wait for input may advance.
    /// </summary>
    private float timeUntilNext;

    private StateMachine<DialogueStates> sm = new StateMachine<DialogueStates>();

    private System.Collections.Generic.List<CutsceneInputEventHolder> inputEventHolders;

    public DialogueScenario.Item[] Scenario { get; set; }

    public bool IsWaitingInputEvent { get; set; }

    public bool HasFinished { get; set; }

    /// <summary>
    /// The HasFinished check short-circuits first, so index == Scenario.Length is never read.
    /// </summary>
    public bool ShouldHide { get { return !HasFinished && Scenario[index].hide; } }

    private void Awake ()
    {
		// The states are registered here, so StartDialogue works as soon as the component is
		// awake.
		SetupScenarioStateMachine();
	}

    private void Update()
    {
        sm.Update();
    }

    internal void Setup(DialogueScenario scenario)
    {
        //Prefab
        GameObject windowGo = scenario.GetWindowPrefab();
        window = Instantiate(windowGo, CutsceneManager.DialogueCanvas.transform).GetComponent<CutsceneDialogueWindow>();
        //Position
        RectTransform rect = window.GetComponent<RectTransform>();
        // Gives the instance the prefab's anchored position.
        rect.anchoredPosition = windowGo.GetComponent<RectTransform>().anchoredPosition;
        //Avatars
        System.Collections.Generic.List<DialogueAvatar> arrAvatar = scenario.GetAvatars();
        avatars = new Avatar[arrAvatar.Count];
        for (int i = 0; i < avatars.Length; i++)
        {
            avatars[i] = new Avatar() { name = arrAvatar[i].speaker.ToString().ToUpper(), speaker = arrAvatar[i].speaker, textColor = arrAvatar[i].textColor };
            // Without a sprite, graphics stays null, and SetDialogueItem then leaves the window's
            // icon and title unchanged.
            if (arrAvatar[i].sprite != null)
                avatars[i].graphics = arrAvatar[i].sprite;
        }

        Scenario = scenario.scenario;

        CutsceneManager.Instance.OnCutsceneInterrupted += OnInterrupted;

        SubscribeToInputHolders();
    }

    public void StartDialogue()
    {
        sm.CurrentState = DialogueStates.Starting;
    }

    internal void OnScenarioEnded()
    {
        UnsubscribeFromInputHolders();

        CutsceneManager.Instance.OnCutsceneInterrupted -= OnInterrupted;
    }

    internal void SubscribeToInputHolders()
    {
        // The list may be null; both loops check for that.
        inputEventHolders = CutsceneOld.GetInputEventHolders();

        if (inputEventHolders != null)
        {
            for (int i = 0; i < inputEventHolders.Count; i++)
            {
                inputEventHolders[i].OnClick += OnHolderInput;
            }
        }
    }

    internal void UnsubscribeFromInputHolders()
    {
        if (inputEventHolders != null)
        {
            for (int i = 0; i < inputEventHolders.Count; i++)
            {
                inputEventHolders[i].OnClick -= OnHolderInput;
            }
        }
    }

    internal void OnHolderInput(CutsceneInputEventHolder holder)
    {
        if (Scenario != null)
        {
            if (inputEventHolders != null)
            {
                if (IsWaitingInputEvent)
                    IsWaitingInputEvent = false;
            }
        }
    } 


    private void SetupScenarioStateMachine()
    {
        sm.AddState(DialogueStates.Starting, () =>
        {
            window.Open();

            // Shows the item at the current index, which is 0 on the first start.
            SetDialogueItem();
        }, () =>
        {
            // Waits for the window's open to finish before the text is advanced.
            if (window.IsShown)
                sm.CurrentState = DialogueStates.InProgress;
        });

        sm.AddState(DialogueStates.InProgress, () =>
        {

        }, () =>
        {
            // The window's text writer is advanced only here, once per frame.
            window.textSMachine.Update();

            if (CanIterate)
            {
                // A hide item hides the window, and CanIterate then stays false until Unhide
                // advances it.
                if (ShouldHide)
                    window.Hide();
                else
                    IterateDialogue();
            }

            else if (HasFinished)
            {
                sm.CurrentState = DialogueStates.Ending;
            }
        });

        sm.AddState(DialogueStates.Ending, () =>
        {
            window.Close();
        }, () =>
        {
            if (!window.IsShown)
                sm.CurrentState = DialogueStates.None;
        }, () =>
        {
            // Exit action of Ending: runs when the window has closed and the state moves to None.
            OnScenarioEnded();
        });

        sm.AddState(DialogueStates.None);
        sm.CurrentState = DialogueStates.None;
    }
        
    internal void OnInterrupted()
    {
        // The first tap completes the text being written; a later tap ends, hides or advances,
        // unless the item still waits for input.
        if ( window.IsInteractable)
        {
            if(window.IsWrittingText)
            {
                window.ShowFullText();
            }
            else if(!IsWaitingInputEvent && sm.CurrentState== DialogueStates.InProgress)
            {
                if(HasFinished)
                {
                    sm.CurrentState = DialogueStates.Ending;

                }
                else if(ShouldHide)
                {
                    window.Hide();
                }
                else
                {
                    IterateDialogue();
                }
            }
        }
    }

    public bool IsOnIndex(int index)
    {
        return this.index==index && window.TextIsShownInFull;
    }

    public bool IsHidden { get { return window.isHidden; } }

    public void InputEventRecieved()
    {
        IsWaitingInputEvent = false;
    }

    public void SetText(int index, string text)
    {
        Scenario[index].text = text;
    }   

    internal void IterateDialogue()
    {
        // Incrementing before the bounds check leaves index at Scenario.Length after the last
        // item.
        index++;

        if(index>= Scenario.Length)
        {
            HasFinished = true;
            return;
        }

        SetDialogueItem();
    }

    private void SetDialogueItem()
    {
        // The flag stays set until a holder click or InputEventRecieved clears it.
        if (Scenario[index].waitInput)
            IsWaitingInputEvent = true;

        // A 20-character text gives 2.5 + 20 × 0.05 = 3.5 seconds.
        timeUntilNext = Time.time + CalculatedDialogueTime;

        foreach (var avatar in avatars)
            if (Scenario[index].speaker == avatar.speaker)
            {
                if (avatar.graphics != null)
                {
                    window.iconPlaceholder.sprite = avatar.graphics;
                    window.titleText.text = avatar.name;
                }

                // If no avatar matches the speaker, nothing is written for this item.
                window.Write(Scenario[index].text, avatar.textColor);
            }
    }

    public void FlipAvatar()
    {
        if (window.avatarFlipper != null)
        {
            var localScale = window.avatarFlipper.localScale;
            // A negative x scale mirrors the avatar. Mathf.Abs makes the result independent of the
            // current sign.
            localScale.x = Scenario[index].flip ? -Mathf.Abs(localScale.x) : localScale.x = Mathf.Abs(localScale.x);
            window.avatarFlipper.localScale = localScale;
        }
    }

    private float CalculatedDialogueTime { get { return 2.5f + Scenario[index].text.Count() * 0.05f; } }

    internal bool CanIterate
    {
        get
        {
            if(!HasFinished && !window.isHidden)
            {
                // An item that waits for input advances once the flag has been cleared.
                bool canBecauseInputReceived = Scenario[index].waitInput && !IsWaitingInputEvent;

                // An item without input waits for its calculated time to pass.
                bool canBecauseTimeCondition = !Scenario[index].waitInput && Time.time >= timeUntilNext;

                bool canIterate = (canBecauseInputReceived || canBecauseTimeCondition) && !window.IsWrittingText;

                return canIterate;
            }

            return false;
            
        }
    }

    /// <summary>
    /// Unhides window and iterates through dialogue
    /// </summary>
    public void Unhide()
    {
        window.Unhide();
        // Moves past the hide item that hid the window.
        IterateDialogue();
    }

    public class Avatar
    {
        public DialogueAvatar.Speaker speaker;
        internal string name;
        internal Sprite graphics;
        public Color textColor;
    }

    private enum DialogueStates
    {
        None=0,
        Starting,
        InProgress,
        Ending
    }
}
