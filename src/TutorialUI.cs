/*
 * Offers small public methods that drive the tutorial's illustrative scene: player and enemy
 * animator parameters, dig effects, gas boxes, rolling rocks and an arrow trap. Each takes at most
 * one simple argument, so animation events or UI buttons can invoke them.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUI : MonoBehaviour {

    public Animator playerAnimator;

    public GameObject digEffect;

    public Animator enemyAnimator;

    public RectTransform[] digEffectLocations;

    public GameObject gas1Box;
    public GameObject gas2Box;

    public Animator rollingRock1;
    public Animator rollingRock2;

    public void SpawnDigEffect(int location)
    {
        // location must be a valid index into digEffectLocations; the effect is parented to that
        // anchor, placed on it by zeroing localPosition, and destroyed after 2 seconds.
        GameObject g = Instantiate(digEffect, digEffectLocations[location]);
        g.transform.localPosition = Vector3.zero;
        g.SetActive(true);
        Destroy(g, 2);
    }

    public void PlayerMovingTrue()
    {
        // Clears falling first so a move always starts from a non-falling state.
        playerAnimator.SetBool("falling", false);
        playerAnimator.SetBool("moving", true);
    }

    public void PlayerMovingFalse()
    {
        playerAnimator.SetBool("moving", false);
    }

    public void PlayerFallingTrue()
    {
        playerAnimator.SetBool("falling", true);
    }

    public void PlayerFallingFalse()
    {
        playerAnimator.SetBool("falling", false);
    }

    public void PlayerFromMoveToFall()
    {

    }

    public void PlayerFromFallToIdle()
    {
        PlayerFallingFalse();
        PlayerMovingFalse();
    }

    public void PlayerIdleIsTrue()
    {
        playerAnimator.SetInteger("deathType", -1);
        playerAnimator.SetBool("moving", false);
    }

    public void PlayerSetActiveFalse()
    {
        playerAnimator.gameObject.SetActive(false);
    }

    public void PlayerResetAnimator()
    {
        playerAnimator.SetTrigger("reset");
    }

    public void PlayerFallDeath()
    {
        playerAnimator.SetBool("moving", false);
        playerAnimator.SetTrigger("death");
        // The death trigger and deathType 0 are set in the same call, so the Animator sees both on
        // its next update.
        playerAnimator.SetInteger("deathType", 0);
        playerAnimator.SetBool("falling", false);
    }

    public void EnemyPatrol()
    {
        enemyAnimator.SetBool("walking", true);
    }

    /// <summary>
    /// This and GasDisableGas2Box swap the two boxes in opposite directions.
    /// </summary>
    public void GasEnableGas2Box()
    {
        gas2Box.SetActive(true);
        gas1Box.SetActive(false);
    }
    public void GasDisableGas1Box()
    {
        gas1Box.SetActive(false);
    }

    public void GasDisableGas2Box()
    {
        gas2Box.SetActive(false);
        gas1Box.SetActive(true);
    }

    public void RollingRock1Roll(float speedMulti)
    {
        rollingRock1.SetFloat("rolling", speedMulti);
    }


    public void RollingRock2Roll(float speedMulti)
    {
        rollingRock2.SetFloat("rolling", speedMulti);
    }

    /// <summary>
    /// Zeroes both speeds, then restarts Roll Right from normalized time 0; layer -1 lets the
    /// Animator find the state by name.
    /// </summary>
    public void RestartRollingRocks()
    {
        rollingRock1.SetFloat("rolling", 0);
        rollingRock2.SetFloat("rolling", 0);
        rollingRock1.Play("Roll Right", -1, 0);
        rollingRock2.Play("Roll Right", -1, 0);
    }

    public GameObject[] arrows;

    public void ArrowTrapToggleArrows()
    {
        // Integer Random.Range excludes the upper bound, so with 3 arrows the index is 0, 1 or 2;
        // arrows must not be empty.
        int _activeArrowIndex = Random.Range(0, arrows.Length);
        arrows[_activeArrowIndex].SetActive(true);
        // Compares by reference, leaving just the chosen arrow active.
        foreach (GameObject go in arrows)
        {
            if (go != arrows[_activeArrowIndex])
            {
                go.SetActive(false);
            }
        }

    }

    public void CloseTutorial()
    {
        // Forwards to the manager's singleton, which plays its close animation and sound.
        GameTutorialManager.instance.CloseTutorial();
    }


}
