/*
 * Coordinates start-up of the MAX ads SDK. The static MAXAdsInitializer starts the Android plugin
 * once. Callers queue work with InvokeAfterInitialize until the plugin reports completion together
 * with the EEA status. The queued actions then run on the Unity thread through
 * MAXAdsModuleBehaviour, and actions added after that run at once on the caller's thread.
 */
using System;
using System.Collections.Generic;
using Belravio;
using UnityEngine;

namespace Belravio
{

    public abstract class MAXAdsInitializerPlugin
    {
        private bool initialized = false;
        private EEAStatus eeaStatus;

        private List<Action> onInitializedActionList = new List<Action>();

        /// <summary>
        /// Subclasses call this when the SDK reports completion, which may not be on the Unity
        /// thread, so queued actions are handed to RunOnUnityThread.
        /// </summary>
        protected void OnInitialized(EEAStatus eeaStatus)
        {
            this.eeaStatus = eeaStatus;
            
            initialized = true;
            
            MAXAdsModuleBehaviour.Instance.RunOnUnityThread(() =>
            {
                onInitializedActionList.ForEach(a => a());
                onInitializedActionList.Clear();
            });
        }
        
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Returns the enum's default value until OnInitialized has run.
        /// </summary>
        public EEAStatus GetEEAStatus()
        {
            return eeaStatus;
        }
        
        public void InvokeAfterInitialize(Action action)
        {
            if (initialized)
            {
                action();
            }
            else
            {
                onInitializedActionList.Add(action);
            }
        }
    }

    public class MAXAdsInitializer
    {
        private static MAXAdsInitializerPlugin plugin = new MAXAdsInitializerPlugin_Android();

        private static bool initializeStarted = false;

        public static void Initialize()
        {
            if (initializeStarted)
            {
                return;
            }

            // The behaviour is set up first because OnInitialized uses
            // MAXAdsModuleBehaviour.Instance to run the queued actions.
            MAXAdsModuleBehaviour.Initialize();

            // Set before plugin.Initialize, so a repeated call returns early even while start-up
            // is still in progress.
            initializeStarted = true;

            plugin.Initialize();
        }

        public static void InvokeAfterInitialize(Action action)
        {
            plugin.InvokeAfterInitialize(action);
        }

        public static EEAStatus GetEEAStatus()
        {
            return plugin.GetEEAStatus();
        }
    }
}
