using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;

/// <summary>
/// Loads the level's tile prefabs before a fresh run, at once or one a frame; until it is done power-ups wait and
/// the level does not count as loaded.
/// </summary>
public class LevelLoadController : Singleton<LevelLoadController>
{
    public bool LoadingRequired { get; private set; }

    public void StartLoad(bool async)
    {
        LoadingRequired = true;
        if (async)
        {
            StartCoroutine(LoadOverFrames());
            return;
        }

        foreach (string path in TilePaths())
        {
            Resources.Load<GameObject>(path);
        }
        Finish();
    }

    private IEnumerator LoadOverFrames()
    {
        foreach (string path in TilePaths())
        {
            yield return Resources.LoadAsync<GameObject>(path);
        }
        Finish();
    }

    private void Finish()
    {
        LoadingRequired = false;
        Log.Debug("LevelLoadController: level loaded");
    }

    private static List<string> TilePaths()
    {
        SceneManager scenes = SceneManager.Instance;
        List<string> paths = new List<string>();
        foreach (SceneMetaData tile in scenes.Tiles)
        {
            paths.Add(tile.ScenePath);
        }
        foreach (SceneMetaData tile in new[] { scenes.EmptyTile, scenes.StartTile, scenes.EndTile })
        {
            if (tile != null)
            {
                paths.Add(tile.ScenePath);
            }
        }
        return paths;
    }
}
