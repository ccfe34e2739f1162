/*
 * Queues callbacks to run when the scene named "Main" next finishes loading; the static
 * constructor subscribes to SceneManager.sceneLoaded, so callers push actions and then load Main.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;

public static class SceneHelper
{
    static Stack<Action> pendingActionStack = new Stack<Action>();

    static readonly CompositeDisposable compositeDisposable = new();

    static SceneHelper()
    {
        SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
    }

    static void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
    {
        if(scene.name=="Main"){
            // Actions run in last-pushed-first order; if one throws, the loop stops and the
            // actions not yet popped stay for the next Main load.
            while (pendingActionStack.Count > 0)
            {
                var action = pendingActionStack.Pop();
                action.Invoke();
            }
            pendingActionStack.Clear();
        }
    }

    public static string CurrentSceneName=>SceneManager.GetActiveScene().name;

    public static void PushResumeMainAction(Action action)
	{
		pendingActionStack.Push(action);
    }

	public static void LoadMainScene()=>SceneManager.LoadScene("Main");

}
