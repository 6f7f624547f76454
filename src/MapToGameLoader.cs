/*
 * Scene loader for moving between the map and the game: before the Game scene loads it fetches the
 * area's graphics set and the chosen level, while a map reload skips both. Its own steps count for
 * 90 percent of the preparation progress.
 */
using System.Linq;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using UnityEngine;

public class MapToGameLoader : SceneLoader
{
    private Area.Type areaToLoad;
    private int levelToLoad = -1;

    private float myProgress;

    /// <summary>
    /// Requires the scene's loader instance to be a MapToGameLoader; level -1 means no level is
    /// loaded, only graphics.
    /// </summary>
    public static void Load(Area.Type area, int level = -1)
    {
        if (Instance.IsLoading)
        {
            Debug.LogError("Already loading a scene");
            return;
        }
        MapToGameLoader loader = Instance as MapToGameLoader;
        loader.areaToLoad = area;
        loader.levelToLoad = level;
        Load("Game");
    }

    public static void LoadMap()
    {
        // The flag makes the next BeforeLoad skip graphics and level loading, and is cleared
        // there.
        Instance.reloadMap = true;
        Load("Map");
    }

    internal override IEnumerator BeforeLoad()
    {
        yield return StartCoroutine(base.BeforeLoad());

        if (!Instance.reloadMap)
        {
            if (areaToLoad != Area.Type.None)
            {
                // Graphics are loaded only when none are set or the current set's name differs
                // from the area name.
                if (ApplicationManager.Instance.LevelGraphics == null || !ApplicationManager.Instance.LevelGraphics.name.Equals(areaToLoad.ToString()))
                {
                    if (ApplicationManager.Instance.LevelGraphics == null || !ApplicationManager.Instance.LevelGraphics.name.Equals(areaToLoad.ToString()))
                    {
                        if (areaToLoad != Area.Type.None)
                        {
                            ResourceRequest request = Resources.LoadAsync<GraphicsSet>("Graphic Sets/" + areaToLoad.ToString());
                            yield return request;
                            ApplicationManager.Instance.LevelGraphics = (GraphicsSet)request.asset;
                        }
                    }
                }
            }


            myProgress = 0.8f;

            if (levelToLoad != -1)
            {
                yield return ApplicationManager.LoadLevelAsync(levelToLoad, model =>
                {
                    ApplicationManager.Instance.PlayLevel(model, levelToLoad);
                    // Positive selected indices take the title from the matching map button's
                    // level; zero or negative ones go through RemappedLevelTitle.
                    ApplicationManager.Instance.selectedLevelTitle = $"Level {(ApplicationManager.Instance.selectedLevelIndex > 0 ? MapAnimator.instance.allButtons.FirstOrDefault(b => b.level == ApplicationManager.Instance.selectedLevelIndex).level : MapLevelButton.RemappedLevelTitle(ApplicationManager.Instance.selectedLevelIndex))}";
                });
            }
        }
        else
            Instance.reloadMap = false;

        myProgress = 1;
    }

    public override float BeforeLoadProgress
    {
        // Base progress counts 10 percent: base 1 and own 0.8 give 0.1 + 0.72 = 0.82.
        get { return base.BeforeLoadProgress * 0.1f + myProgress * 0.9f; }
    }
}
