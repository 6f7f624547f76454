using UnityEngine;

/// <summary>
/// A character model made of sprite states: one child object per state, of which only the active
/// one is shown. Animator state behaviours switch between them.
/// </summary>
public class ModelSprites : MonoBehaviour
{
    /// <summary>
    /// Indexed by the PlayerSprite numbers.
    /// </summary>
    public GameObject[] spriteStates;

    /// <summary>
    /// The state shown now; set in the prefab to the one shown first.
    /// </summary>
    public GameObject activeSpriteState;

    public void ChangeSpriteState(sbyte state)
    {
        if (activeSpriteState != null)
        {
            activeSpriteState.SetActive(false);
        }

        activeSpriteState = spriteStates[state];
        activeSpriteState.SetActive(true);
    }

    public void ChangeSpriteState(Sprites.State state)
    {
        ChangeSpriteState((sbyte)state);
    }
}
