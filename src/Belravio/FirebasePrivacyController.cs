using UnityEngine;

namespace Belravio
{
    public class FirebasePrivacyController : PrivacyController
    {
        public PrivacyInfo GetPrivacyInfo()
        {
            return new PrivacyInfo
            {
                Name = "Firebase",
                PrivacyType = PrivacyType.Analytics,
                PrivacyPolicyUrl = "https://firebase.google.com/support/privacy/",
            };
        }
        
        public void SetPrivacyStatus(PrivacyStatus status)
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            var jCurrentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            var jFirebaseAnalyticsClass = new AndroidJavaClass("com.google.firebase.analytics.FirebaseAnalytics");
            var jFirebaseAnalytics = jFirebaseAnalyticsClass.CallStatic<AndroidJavaObject>("getInstance", jCurrentActivity);
            jFirebaseAnalytics.Call("setAnalyticsCollectionEnabled", status != PrivacyStatus.Rejected);
#endif
        }
    }
}
