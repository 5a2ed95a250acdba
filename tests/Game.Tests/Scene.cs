/*
 * Base for the test classes. The constructor clears Host and the game's static menu and screen
 * flags, then points Application.dataPath at a fresh temp folder. Dispose clears Host again and
 * deletes that folder. The static helpers find objects in Host.Objects and drive input one frame
 * at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Resets the engine stand-in and the scripts' statics before each test, with a fresh data folder.
/// </summary>
public abstract class Scene : IDisposable
{
    protected const float Frame = 1f / 60f;
    protected readonly string dataPath;

    protected Scene()
    {
        Host.Reset();
        UnityEngine.Debug.enabled = false;
        dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Application.dataPath = dataPath;
        SettingMenu.isSetting = false;
        PauseMenu.isPause = false;
        ColorScreenController.colorScreenState = null;
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }

    /// <summary>
    /// Returns the component from the first object in Host.Objects order that has one, or null when
    /// none does.
    /// </summary>
    protected static T Find<T>() where T : Component
    {
        foreach (GameObject g in Host.Objects())
        {
            T component = g.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    protected static GameObject Named(string name)
    {
        return Host.Objects().Find(g => g.name == name);
    }

    /// <summary>
    /// A UI event (or an animation event) then one frame.
    /// </summary>
    protected static void Click<T>(string method) where T : MonoBehaviour
    {
        Host.Call(Find<T>(), method);
        Host.Step(Frame);
    }

    /// <summary>
    /// The key is down for exactly one frame and released before the next step.
    /// </summary>
    protected static void Key(string key)
    {
        Input.Press(key);
        Host.Step(Frame);
        Input.Release(key);
    }
}
