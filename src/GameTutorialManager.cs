/*
 * Gates tutorial-time actions through one static instance and eases time to a stop and back. The
 * static CanDig and CanContinue defer to the current scenario when one is set and fall back to
 * fixed answers otherwise. TimeStop records the requested state in a shared static flag and starts
 * LerpTime, which pulls Time.timeScale and the game's own scale toward the target each frame until
 * it arrives or a later TimeStop call flips the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameTutorialManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static members dereference it, so calling them before any instance has
    /// woken throws.
    /// </summary>
    public static GameTutorialManager instance;

    public const int TUTORIALS_NUMBER = 4;

    readonly Dictionary<int, int> levelTutorials = new Dictionary<int, int>();

    bool didShowTutorial;
    static GameObject tutorialObject;
    InteractiveTutorial scenario;

    public SpecificDigPath digPath;

    #region TIME STOP

    static bool isTimeStopped;
    static float actualGameTimeScale;

    #endregion


    #region UNITY

    void Awake()
    {
        instance = this;
        // Statics outlive a scene load, so the flag is cleared here to drop a stop left over from
        // the previous scene.
        isTimeStopped = false;
    }

    void Start()
    {
        // The scale that a released stop eases back to: the game's own, as PressForTimeStop takes it.
        actualGameTimeScale = GameManager.instance.gameTimeScale;
    }

    #endregion

    #region BUTTONS

    public void CloseTutorial()
    {
        transform.GetChild(0).GetComponent<Animator>().SetTrigger("close");
        GameAudio.Instance.PlayCloseButton();
    }

    void LoadMap()
    {
        SceneLoader.Load("Map", true);
    }

    void ReloadGameScene()
    {
        SceneLoader.Load("Game", true);
    }

    #endregion

    #region PUBLIC

    public static bool IsInTutorial
    {
        get
        {
            return tutorialObject != null;
        }
    }

    public void DarkBackgroundTap()
    {
    }

    public static void NextSpecialState()
    {
    }

    public static bool CanDig(Ground g)
    {
        if (instance.scenario != null)
        {
            bool result = instance.scenario.CanDig(g);
            return result;
        }

        // With no scenario, digging is not restricted.
        return true;
    }

    public static bool CanUsePowerUp(PowerUpType type)
    {
        if (instance.scenario != null)
        {
        }

        return true;
    }

    public static bool CanContinue
    {
        get { return instance.scenario != null ? instance.scenario.CanContinue : false; }
    }

    public static void ShowInverseHighlight(Coordinates c)
    {
    }

    public static void HideInverseHighlight()
    {
       
    }

    #endregion

    public static void TimeStop(bool toStop)
    {
        isTimeStopped = toStop;

        if (isTimeStopped)
        {
            instance.StartCoroutine(instance.LerpTime(0.0f, isTimeStopped));
        }
        else
        {
            instance.StartCoroutine(instance.LerpTime(actualGameTimeScale, isTimeStopped));
        }
    }

    IEnumerator LerpTime(float targetTimeScale, bool isStopping)
    {
        // The second test ends this loop once a later TimeStop call reverses the flag, so an older
        // ease stops instead of fighting the newer one.
        while (Time.timeScale != targetTimeScale && isTimeStopped == isStopping)
        {
            if (!GameManager.IsPaused)
            {
                // Moves 4% of the remaining gap per frame: stopping from 1 gives 0.96, then
                // 0.9216, and so on, and the snap below finishes once within 0.02.
                float value = Mathf.Lerp(Time.timeScale, targetTimeScale, 4f / 100f);

                GameManager.instance.gameTimeScale = value;
                Time.timeScale = value;

                if (Mathf.Abs(Time.timeScale - targetTimeScale) < 2f / 100f)
                {
                    GameManager.instance.gameTimeScale = targetTimeScale;
                    Time.timeScale = targetTimeScale;
                }

            }

            // Waits on real frames, so the loop keeps going while Time.timeScale is 0; while
            // paused it only waits.
            yield return new WaitForEndOfFrame();
        }
    }
}
