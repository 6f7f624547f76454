/*
 * Gate that, once the player is grounded, destroys the player and reloads the scene to play the
 * level numbered levelToLoad from the level editor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Model;

public class LevelInLevelGate : EndGameGate
{
    public int levelToLoad;

    public override void Initialize(Model.Object myModel)
    {
        base.Initialize(myModel);
        
        // The cast requires the model to be a Model.LevelInLevelGate, otherwise it throws
        // InvalidCastException.
        Model.LevelInLevelGate levelIn = (Model.LevelInLevelGate)myModel;
        levelToLoad = levelIn.levelToLoad;
    }

    internal override bool ShouldEnter()
    {
        return Player.instance.IsGrounded;
    }


    internal override void GateEntered()
    {
        Destroy(Player.instance.gameObject);
        enabled = false;

        ApplicationManager.Instance.PlayNextLevel(ApplicationManager.GetLevelEditor(levelToLoad));
        SceneLoader.ReloadScene();
    }
}
