/*
 * Extends the shared application manager so each load of the scene named "Game LC" adds a listener
 * to that scene's GameManager GameFinished event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace LevelCreation
{
    public class ApplicationManager : global::ApplicationManager
    {
        internal override void Awake()
        {
            base.Awake();
            SceneManager.sceneLoaded += SceneLoadedLC;
        }
        
        private void SceneLoadedLC(Scene scene, LoadSceneMode arg1)
        {
            if (scene.name == "Game LC")
            {
                GameObject.FindObjectOfType<GameManager>().GameFinished.AddListener(x =>
                {
                    // Other game-over reasons leave the scene as it is; only a win goes back to
                    // "Level Creation".
                    if (x == GameOverReason.Win) {
                        SceneManager.LoadScene("Level Creation");
                    }
                });
            }
        }
    }
}
