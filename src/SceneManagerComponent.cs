/*
 * Loads scenes additively through Unity's SceneManager and passes the caller's callback to the
 * load operation's completion event.
 */
using TelbeBex;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneManagerComponent : TelbeBex.Component
{
    AsyncOperation m_kAsyncScene;

    public void Awake()
    {
        Log.Info("SceneManagerComponent", $"场景组件挂载");
    }

    /// <summary>
    /// Each call overwrites m_kAsyncScene, so the field keeps only the most recent operation.
    /// </summary>
    public void BeginLoad(string _mapName, Action<AsyncOperation> action)
    {
        m_kAsyncScene = SceneManager.LoadSceneAsync(_mapName, LoadSceneMode.Additive);
        m_kAsyncScene.completed += action;
    }
}
