using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Belravio
{
    /// <summary>
    /// Marshals work from SDK callback threads onto Unity's main thread, which is where Unity APIs
    /// must be called.
    /// </summary>
    public class MAXAdsModuleBehaviour : MonoBehaviour
    {
        private int unityThreadId;
        private List<Action> actionList = new List<Action>();

        public static MAXAdsModuleBehaviour Instance;

        /// <summary>
        /// Must be called from the main thread. Awake records the current thread as the Unity
        /// thread.
        /// </summary>
        public static void Initialize()
        {
            if (Instance == null)
            {
                var obj = new GameObject("~MAXAdsModuleBehaviour");
                DontDestroyOnLoad(obj);
                Instance = obj.AddComponent<MAXAdsModuleBehaviour>();
            }
        }

        private void Awake()
        {
            unityThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        private void Update()
        {
            lock (actionList)
            {
                if (actionList.Count == 0)
                {
                    return;
                }

                // Actions run while the lock is held, so an action that queues more work from
                // another thread blocks until the whole batch is done. The batch is cleared even
                // when an action throws, so no action runs twice.
                try
                {
                    actionList.ForEach((a) => a());
                }
                finally
                {
                    actionList.Clear();
                }
            }
        }

        public void RunOnUnityThread(Action action)
        {
            // On the main thread the action runs immediately. From any other thread it waits for
            // the next Update.
            if (unityThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                action();
            }
            else
            {
                lock (actionList)
                {
                    actionList.Add(action);
                }
            }
        }

        public void StartCoroutineOnUnityThread(System.Collections.IEnumerator coroutine)
        {
            RunOnUnityThread(() => StartCoroutine(coroutine));
        }
    }
}
