using UnityEngine;

namespace Belravio
{
    public class AppsFlyerPrivacyController : PrivacyController
    {
        public PrivacyInfo GetPrivacyInfo()
        {
            return new PrivacyInfo
            {
                Name = "AppsFlyer",
                PrivacyType = PrivacyType.Analytics,
                PrivacyPolicyUrl = "https://www.appsflyer.com/jp/privacy-policy/",
            };
        }
        
        public void SetPrivacyStatus(PrivacyStatus status)
        {
#if UNITY_ANDROID && !UNITY_EDITOR
            var jCurrentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            var jAppsFlyerLib = new AndroidJavaClass("com.appsflyer.AppsFlyerLib").CallStatic<AndroidJavaObject>("getInstance");
            jAppsFlyerLib.Call("stopTracking", status != PrivacyStatus.Allowed, jCurrentActivity);
#endif
        }
    }
}
