/*
 * Android version of the consent plugin, bridging to a Java consent manager through Unity's JNI
 * wrappers. The constructor creates the Java manager from the current activity and the configured
 * privacy JSON. It also creates a persistent hidden GameObject whose behaviour runs work on the
 * Unity main thread. Java answers through AndroidJavaProxy listeners whose methods may run on
 * another thread, so each listener hands the user callback to that behaviour, which runs it now or
 * in its next Update. Saved data is read one privacy type at a time by enum name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belravio
{
    public class GDPRConsentManagerPlugin_Android : GDPRConsentManagerPlugin
    {
        /// <summary>
        /// The activity Unity runs in, read once when the class is first used and passed to the
        /// Java manager.
        /// </summary>
        private static AndroidJavaObject jActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        private static int WRAP_CONTENT = new AndroidJavaClass("android.view.ViewGroup$LayoutParams").GetStatic<int>("WRAP_CONTENT");
        private static int VISIBLE = new AndroidJavaClass("android.view.View").GetStatic<int>("VISIBLE");
        private static int GONE = new AndroidJavaClass("android.view.View").GetStatic<int>("GONE");

        private AndroidJavaObject jGDPRConsentManager;
        private GameObject gameObject;
        private GDPRConsentBehaviour behaviour;

        public GDPRConsentManagerPlugin_Android()
        {
            jGDPRConsentManager = new AndroidJavaObject("jp.co.belravio.gdpr.GDPRConsentManager", jActivity, AppConfig.Instance.PrivacySetting.PrivacyJson);

            // DontDestroyOnLoad keeps the behaviour alive across scene loads so queued callbacks
            // are still run.
            this.gameObject = new GameObject("~GDPRConsentBehaviour");
            GameObject.DontDestroyOnLoad(this.gameObject);
            this.behaviour = this.gameObject.AddComponent<GDPRConsentBehaviour>();
        }

        ~GDPRConsentManagerPlugin_Android()
        {
            // The finalizer runs off the Unity thread, so the destroy is queued onto it.
            var obj = this.gameObject;
            this.behaviour.RunOnUnityThread(() => GameObject.Destroy(obj));
        }

        public void GetEEAStatus(Action<EEAStatus> callback)
        {
            var listener = new GetEEACallbackListener(callback, this.behaviour);
            // The listener carries the behaviour so Java's answer reaches the callback on the
            // Unity thread.
            jGDPRConsentManager.Call("getEEAStatus", listener);
        }

        public void ShowConsentDialog(Action onComplete = null)
        {
            var listener = new GDPRCallbackListener(onComplete, this.behaviour);
            // The dialog page is loaded from gdpr.html in the app's assets and titled with the
            // product name.
            jGDPRConsentManager.Call("showDialog", Application.productName, "file:///android_asset/gdpr.html", listener);
        }

        public void CanceGetEEAStatus()
        {
            jGDPRConsentManager.Call("cancelGetEEAStatus");
        }

        public Dictionary<PrivacyType, PrivacyStatus> GetSavedData()
        {
            Dictionary<PrivacyType, PrivacyStatus> dict = new Dictionary<PrivacyType, PrivacyStatus>();

            // Every PrivacyType value gets an entry, so the result is never null; Java's int is
            // cast directly, so its codes must match PrivacyStatus values.
            foreach (PrivacyType type in Enum.GetValues(typeof(PrivacyType)))
            {
                int status = jGDPRConsentManager.Call<int>("getPrivacyValue", type.ToString());
                dict[type] = (PrivacyStatus)status;
            }

            return dict;
        }

        private class GDPRCallbackListener : AndroidJavaProxy
        {
            private Action onComplete;
            private GDPRConsentBehaviour behaviour;

            public GDPRCallbackListener(Action onComplete, GDPRConsentBehaviour behaviour)
                : base("jp.co.belravio.gdpr.GDPRConsentManager$GDPRCallbackListener")
            {
                this.onComplete = onComplete;
                this.behaviour = behaviour;
            }

            /// <summary>
            /// Log lines from the Java side are dropped.
            /// </summary>
            public void logPage(string log)
            {
            }

            /// <summary>
            /// Only signals that the dialog closed; callers read the choices afterwards through
            /// GetSavedData.
            /// </summary>
            public void close(string jsonStr)
            {
                if (onComplete != null)
                {
                    this.behaviour.RunOnUnityThread(() => onComplete());
                }
            }
        }

        private class GetEEACallbackListener : AndroidJavaProxy
        {
            private Action<EEAStatus> callback;
            private GDPRConsentBehaviour behaviour;

            public GetEEACallbackListener(Action<EEAStatus> callback, GDPRConsentBehaviour behaviour)
                : base("jp.co.belravio.gdpr.GDPRConsentManager$GetEEACallbackListener")
            {
                this.callback = callback;
                this.behaviour = behaviour;

            }

            /// <summary>
            /// The Java int is cast straight to EEAStatus, so both sides must use the same
            /// numbering.
            /// </summary>
            public void onComplete(int eeaStatus)
            {
                this.behaviour.RunOnUnityThread(() => this.callback((EEAStatus)eeaStatus));
            }
        }

        /// <summary>
        /// Queue that moves actions from any thread onto the Unity main thread, drained once per
        /// frame.
        /// </summary>
        public class GDPRConsentBehaviour : MonoBehaviour
        {
            private int unityThreadId;
            private List<Action> actionList = new List<Action>();

            public void RunOnUnityThread(Action action)
            {
                // Compared with the id recorded in Awake: calls already on the Unity thread run
                // immediately, others wait for Update.
                if (this.unityThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
                {
                    action();
                }
                else
                {
                    lock (this.actionList)
                    {
                        this.actionList.Add(action);
                    }
                }
            }

            private void Awake()
            {
                // AddComponent runs Awake at once on the thread that created the component, here
                // the Unity thread that built the plugin.
                this.unityThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            }

            private void Update()
            {
                List<Action> actions;
                lock (this.actionList)
                {
                    if (this.actionList.Count == 0)
                    {
                        return;
                    }

                    // Copied and cleared under the lock, then run outside it, so an action may
                    // queue another without blocking; that one runs next frame.
                    actions = new List<Action>(this.actionList);
                    this.actionList.Clear();
                }

                actions.ForEach(a => a());
            }
        }
    }
}
