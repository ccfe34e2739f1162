/*
 * Bridges the AppsFlyer Android SDK to Unity through JNI. Event logging and the customer user ID
 * go to the SDK's singleton, and install conversion data comes back through a Java listener proxy.
 * Every SDK call fetches the singleton again through jAppsFlyerLib. LogEvent and SetUserId first
 * ask the SDK whether tracking is stopped, and return without doing anything if it is. Event
 * parameters are converted into a java.util.HashMap of boxed Java values before trackEvent is
 * called.
 */
using UnityEngine;
using System;

namespace Belravio
{
    public class AppsFlyerPlugin_Android : AppsFlyerPlugin
    {
        /// <summary>
        /// Java calls onInstallConversionDataLoaded on this proxy with the install source, and the
        /// proxy forwards it to the C# callback given to SetOnConversion.
        /// </summary>
        private class AppsFlyerConversionListener : AndroidJavaProxy
        {
            private Action<string> onConversion;

            public AppsFlyerConversionListener(Action<string> onConversion) : base("jp.co.belravio.appsflyer.AppsFlyerConversionListener")
            {
                this.onConversion = onConversion;
            }

            public void onInstallConversionDataLoaded(string installSource)
            {
                // A null callback is accepted, and the notification is then dropped.
                if (onConversion != null)
                {
                    onConversion.Invoke(installSource);
                }
            }
        }

        /// <summary>
        /// Looks up the SDK singleton through a new class handle on every access, so each use costs
        /// a JNI round trip.
        /// </summary>
        private static AndroidJavaObject jAppsFlyerLib
        {
            get
            {
                var jAppsFlyerLibClass = new AndroidJavaClass("com.appsflyer.AppsFlyerLib");
                var jAppsFlyerLib = jAppsFlyerLibClass.CallStatic<AndroidJavaObject>("getInstance");
                return jAppsFlyerLib;
            }
        }

        /// <summary>
        /// Unity's current Activity, which trackEvent takes as its context argument.
        /// </summary>
        private static AndroidJavaObject jCurrentActivity
        {
            get
            {
                var jUnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var jCurrentActivity = jUnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                return jCurrentActivity;
            }
        }

        public void OnInitialize()
        {
        }

        public void SetOnConversion(Action<string> onConversion)
        {
            // Each call wraps the callback in a new proxy and passes it to the static register
            // method of the plugin's Java activity class.
            var listener = new AppsFlyerConversionListener(onConversion);

            var jPluginClass = new AndroidJavaClass("jp.co.belravio.appsflyer.AppsFlyerActivity");
            jPluginClass.CallStatic("registerOnConversionListener", listener);
        }

        public void LogEvent(string name, params AnalyticsParameter[] parameters)
        {
            if (isTrackingStopped())
            {
                return;
            }

            var values = toJMap(parameters);

            jAppsFlyerLib.Call("trackEvent", jCurrentActivity, name, values);
        }

        public void SetUserId(string userId)
        {
            if (isTrackingStopped())
            {
                return;
            }

            jAppsFlyerLib.Call("setCustomerUserId", userId);
        }

        private bool isTrackingStopped()
        {
            return jAppsFlyerLib.Call<bool>("isTrackingStopped");
        }

        private AndroidJavaObject toJMap(AnalyticsParameter[] parameters)
        {
            var jMap = new AndroidJavaObject("java.util.HashMap");
            // The put method ID is resolved once per map and then reused for every parameter.
            var mPutID = AndroidJNIHelper.GetMethodID(jMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");

            foreach (AnalyticsParameter parameter in parameters)
            {
                object[] args = null;

                switch (parameter.Type)
                {
                    case AnalyticsParameter.ValueType.Int:
                        // Value must be a boxed int, since unboxing it as any other type throws.
                        // It is widened so that Java receives a Long, as in the Long case; for
                        // example, 5 becomes java.lang.Long 5.
                        var vi = (long)(int)parameter.Value;
                        args = new object[]{
                            new AndroidJavaObject("java.lang.String", parameter.Name),
                            new AndroidJavaObject("java.lang.Long", vi),
                        };
                        break;
                    case AnalyticsParameter.ValueType.Long:
                        var vl = (long)parameter.Value;
                        args = new object[]{
                            new AndroidJavaObject("java.lang.String", parameter.Name),
                            new AndroidJavaObject("java.lang.Long", vl),
                        };
                        break;
                    case AnalyticsParameter.ValueType.Double:
                        var vd = (double)parameter.Value;
                        args = new object[]{
                            new AndroidJavaObject("java.lang.String", parameter.Name),
                            new AndroidJavaObject("java.lang.Double", vd),
                        };
                        break;
                    case AnalyticsParameter.ValueType.String:
                        var vs = (string)parameter.Value;
                        args = new object[]{
                            new AndroidJavaObject("java.lang.String", parameter.Name),
                            new AndroidJavaObject("java.lang.String", vs),
                        };
                        break;
                }

                // The value put returns is ignored, and a repeated parameter name overwrites the
                // earlier entry because HashMap keys are unique.
                AndroidJNI.CallObjectMethod(jMap.GetRawObject(),
                        mPutID, AndroidJNIHelper.CreateJNIArgArray(args));
            }

            return jMap;
        }
    }
}
