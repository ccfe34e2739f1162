using System.Runtime.InteropServices;
using UnityEngine;

namespace fill
{
    public static class NativePlugin
    {
        private const string JavaClassName = "com.taldanor.fill.lib.NativePlugin";

        #if UNITY_IOS
        [DllImport("__Internal")]
        extern static private float _getDisplayResolutionScale ();
        [DllImport("__Internal")]
        extern static private void _postShare(string message, string imageURL);

        #elif UNITY_ANDROID
        #endif

        public static float GetDisplayResolutionScale ()
        {
            #if UNITY_IOS
            return _getDisplayResolutionScale ();
            #elif UNITY_ANDROID
            float scale = 1f;
            using (var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (var windowManager = currentActivity.Call<AndroidJavaObject>("getWindowManager"))
                    {
                        using (var display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay"))
                        {
                            using (var metrics = new AndroidJavaObject("android.util.DisplayMetrics"))
                            {
                                display.Call("getMetrics", metrics);
                                scale = metrics.Get<float>("density");
                            }
                        }
                    }
                }
            }
            return scale;
            #else
            return 2f;
            #endif
        }

        public static void PostShare (string message, string imageURL)
        {
            #if UNITY_IOS
            _postShare(message, imageURL);
            #elif UNITY_ANDROID
            using (var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
                using (var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
                    using (var intent = new AndroidJavaObject("android.content.Intent")) {
                        
                        intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
                        intent.Call<AndroidJavaObject>("setType", "text/plain");
                        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", string.Format("{0} {1}", message, imageURL));
                        currentActivity.Call("startActivity", intent);
                    }
                }
            }
            #endif
        }
    }
}
