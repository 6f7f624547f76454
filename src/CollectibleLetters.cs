/*
 * Shows a tile's letter string with the uncollected letters blanked out, sizes its backing sprite
 * to the letters that are visible, and sets animator parameters from how many letters are still
 * missing. Initialize must run first, because every other method reads the spawn outcome it
 * stores. Initialize also subscribes the click handler. On a click, the handler reports the
 * letters to the letter manager unless the level is a tutorial, and it always deactivates the
 * active letters.
 */
using Gamelogic.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class CollectibleLetters: MonoBehaviour {

	[SerializeField]
	SpriteRenderer lettersObject;

	[SerializeField]
	Text text;
	[SerializeField]
	Animator textAnimator;

	TrySpawnOutcome info;

	public CoordinateSet Locations { get; set; }


	public void Initialize(TrySpawnOutcome info)
    {
		this.info = info;
		UpdateText();

		ResetAnimatorParameters();

		lettersObject.GetComponent<Reactions>().MouseDownCustomAction += LettersObjectMouseDownCustomAction;
	}



	public void UpdateText() {
		// Must do it this way so text renders centered properly.
		if (info.lettersToSpawn == "") {
			Debug.LogWarning("Tile type: COLLECTIBLE_LETTERS, Attempt to create tile with no letters.");
			return;
		}
	
		// Index 0 is a prefix marker, not a shown letter. A leading '-' is kept and any other
		// character becomes a space, so the letters start at index 1.
		string letterPlot = info.lettersToSpawn[0] == '-' ? "-" : " ";
		int lettersDisplayed = info.lettersToSpawn.Length - 1;
		for (int i = 1; i < info.lettersToSpawn.Length; ++i) {
			// Letter i shows only while i ≤ lettersCollected, and a '-' is always blanked. For
			// example, "xABC" with 2 collected shows A and B and blanks C, so lettersDisplayed
			// falls from 3 to 2.
			if (i > info.lettersCollected || info.lettersToSpawn[i] == '-') {
				letterPlot = letterPlot + "  " + " ";
				lettersDisplayed--;
			} else {
				letterPlot = letterPlot + info.lettersToSpawn[i] + " ";
			}
		}

		// The width is preferredWidth times the share of letters shown, plus 0.5 of padding. With
		// 3 letters and 2 shown, it is preferredWidth / 3 * 2 + 0.5.
		lettersObject.size = new Vector2(text.preferredWidth / (info.lettersToSpawn.Length -1) * lettersDisplayed + 0.5f , 1.5f);
		text.text = letterPlot; 
	}

	void ResetAnimatorParameters() {


		int characterCount = info.lettersToSpawn.Length - 1;
		// This counts the letters after the prefix that are not yet collected. For example, 5
		// letters with 2 collected gives 3.
		int lettersMissing = characterCount - info.lettersCollected;

		// Push and Jump are cleared and Moving is zeroed first, so the branch below alone decides
		// the final state.
		textAnimator.SetBool(Strings.AnimatorParameters.Push, false);
		textAnimator.SetBool(Strings.AnimatorParameters.Jump, false);


		textAnimator.SetInteger(Strings.AnimatorParameters.Moving, 0);
		// 0 missing sets Jump only. 1 to 4 missing set Push with Moving equal to the count. 5
		// missing sets Push with Moving 0. 6 or more set Push with Moving 5.
		if (lettersMissing < 6) {

			switch (lettersMissing) {
				case 0: {
					textAnimator.SetBool(Strings.AnimatorParameters.Jump, true);		// set jump
					break;
				}
				case 1: {
					textAnimator.SetBool(Strings.AnimatorParameters.Push, true);		// set push
					textAnimator.SetInteger(Strings.AnimatorParameters.Moving, 1);		// set 1 dot
					break;
				}
				case 2: {
					textAnimator.SetBool(Strings.AnimatorParameters.Push, true);		// set push
					textAnimator.SetInteger(Strings.AnimatorParameters.Moving, 2);		// set 2 dots
					break;
				}
				case 3: {
					textAnimator.SetBool(Strings.AnimatorParameters.Push, true);		// set push
					textAnimator.SetInteger(Strings.AnimatorParameters.Moving, 3);		// set 3 dots
					break;
				}
				case 4: {
					textAnimator.SetBool(Strings.AnimatorParameters.Push, true);		// set push
					textAnimator.SetInteger(Strings.AnimatorParameters.Moving, 4);		// set 4 dots
					break;
				}
				case 5: {
					textAnimator.SetBool(Strings.AnimatorParameters.Push, true);		// set push
					textAnimator.SetInteger(Strings.AnimatorParameters.Moving, 0);		// set 5 dots also!
					break;

				}
			}
		} else {
			textAnimator.SetBool(Strings.AnimatorParameters.Push, true);				// set push
			textAnimator.SetInteger(Strings.AnimatorParameters.Moving, 5);
		}

	}

	public Coordinates Location => new Coordinates(info.xPos, info.yPos);

	public void Stop()
    {
		gameObject.SetActive(false);
    }

	void LettersObjectMouseDownCustomAction()
    {
		// Tutorial levels skip reporting the click but still deactivate the active letters.
		if (!(Level.Instance is ITutorialLevel))
		{
			GameManager.letterManager.LetterClicked(info);
		}

		GameManager.letterManager.DeactivateActiveLetters();

	}
}
