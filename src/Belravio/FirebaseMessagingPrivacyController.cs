using UnityEngine;

namespace Belravio
{
    public class FirebaseMessagingPrivacyController : PrivacyController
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
            var jFirebaseMessaging = new AndroidJavaClass("com.google.firebase.messaging.FirebaseMessaging")
                .CallStatic<AndroidJavaObject>("getInstance");
            jFirebaseMessaging.Call("setAutoInitEnabled", status != PrivacyStatus.Rejected);
#endif
        }
    }
}
