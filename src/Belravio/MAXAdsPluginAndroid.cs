/*
 * Android side of the ad SDK setup and GDPR consent, called through UnityEngine's AndroidJavaClass
 * and AndroidJavaProxy. Initialization gets the SDK instance for the current activity, starts it,
 * and converts the reported consent dialog state into an EEAStatus for the shared initializer. The
 * consent plugin shows the SDK's consent dialog. On dismissal it saves the user's choice in
 * private SharedPreferences and queues the completion callback onto the Unity thread.
 */
using UnityEngine;

namespace Belravio
{
    public class MAXAdsAndroidHelper
    {
        /// <summary>
        /// Reads UnityPlayer's static currentActivity, which the other helpers pass as the Android
        /// context.
        /// </summary>
        public static AndroidJavaObject GetCurrentActivity()
        {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        public static AndroidJavaObject GetApplovinSdk()
        {
            var applovinSdk = new AndroidJavaClass("com.applovin.sdk.AppLovinSdk");
            // Calls the static getInstance with the current activity.
            return applovinSdk.CallStatic<AndroidJavaObject>("getInstance", GetCurrentActivity());
        }

        /// <summary>
        /// Each read makes a new Java class handle and returns the enum constant's ordinal, so
        /// these values can be compared directly with getConsentDialogState().ordinal().
        /// </summary>
        public static int ConsentDialogState_UNKNOWN
        {
            get
            {
                var state = new AndroidJavaClass("com.applovin.sdk.AppLovinSdkConfiguration$ConsentDialogState");
                return state.GetStatic<AndroidJavaObject>("UNKNOWN").Call<int>("ordinal");
            }
        }

        public static int ConsentDialogState_APPLIES
        {
            get
            {
                var state = new AndroidJavaClass("com.applovin.sdk.AppLovinSdkConfiguration$ConsentDialogState");
                return state.GetStatic<AndroidJavaObject>("APPLIES").Call<int>("ordinal");
            }
        }

        public static int ConsentDialogState_DOES_NOT_APPLY
        {
            get
            {
                var state = new AndroidJavaClass("com.applovin.sdk.AppLovinSdkConfiguration$ConsentDialogState");
                return state.GetStatic<AndroidJavaObject>("DOES_NOT_APPLY").Call<int>("ordinal");
            }
        }
    }

    public class MAXAdsInitializerPlugin_Android : MAXAdsInitializerPlugin
    {
        private class ApppLovinSdkInitializationListener : AndroidJavaProxy
        {
            private MAXAdsInitializerPlugin_Android initializer;

            public ApppLovinSdkInitializationListener(MAXAdsInitializerPlugin_Android initializer) : base("com.applovin.sdk.AppLovinSdk$SdkInitializationListener")
            {
                this.initializer = initializer;
            }

            /// <summary>
            /// The Java SDK calls this method through the proxy when initialization finishes.
            /// </summary>
            public void onSdkInitialized(AndroidJavaObject applovinsdkconfiguration)
            {
                EEAStatus status;
                var state = applovinsdkconfiguration.Call<AndroidJavaObject>("getConsentDialogState").Call<int>("ordinal");
                // APPLIES maps to InEEA and DOES_NOT_APPLY maps to OutsideEEA. UNKNOWN, and any
                // other ordinal, maps to Unknown.
                if (state == MAXAdsAndroidHelper.ConsentDialogState_APPLIES)
                {
                    status = EEAStatus.InEEA;
                }
                else if (state == MAXAdsAndroidHelper.ConsentDialogState_DOES_NOT_APPLY)
                {
                    status = EEAStatus.OutsideEEA;
                }
                else
                {
                    status = EEAStatus.Unknown;
                }

                initializer.OnInitialized(status);
            }
        }

        public override void Initialize()
        {
            var applovinSdk = MAXAdsAndroidHelper.GetApplovinSdk();
            applovinSdk.Call("setPluginVersion", "Max-Unity");
            // The listener holds this instance so that its callback can report the result through
            // OnInitialized.
            applovinSdk.Call("initializeSdk", new ApppLovinSdkInitializationListener(this));
        }
    }

    public class GDPRConsentMAXAdsPlugin_Android : GDPRConsentMAXAdsPlugin
    {
        /// <summary>
        /// The first constant names the SharedPreferences file and the second is the key inside it.
        /// </summary>
        private const string sharedPreferenceKey = "maxads_gdpr_consent_result";
        private const string privacyStatusKey = "maxads_gdpr_praivacy_status";

        private class OnConsentDialogDismissListener : AndroidJavaProxy
        {
            private System.Action onDismissAction;

            public OnConsentDialogDismissListener(System.Action onDismissAction) : base("com.applovin.sdk.AppLovinUserService$OnConsentDialogDismissListener")
            {
                this.onDismissAction = onDismissAction;
            }

            public void onDismiss()
            {
                if (onDismissAction != null)
                {
                    onDismissAction();
                }

                // The action is cleared after it runs, so a second dismiss call does nothing.
                onDismissAction = null;
            }
        }

        public void ShowConsentDialog(System.Action onComplete)
        {
			var applovinSdk = MAXAdsAndroidHelper.GetApplovinSdk();
            var userService = applovinSdk.Call<AndroidJavaObject>("getUserService");

            // Runs on whichever thread the Java dismiss callback uses, which is why the completion
            // is passed through RunOnUnityThread.
            System.Action saveAndCallback = () => {
                var privacySettings = new AndroidJavaClass("com.applovin.sdk.AppLovinPrivacySettings");
				var hasUserConsent = privacySettings.CallStatic<bool>("hasUserConsent", MAXAdsAndroidHelper.GetCurrentActivity());
                // Consent is reduced to Allowed or Rejected from the SDK's current hasUserConsent
                // value.
                var privacyStatus = hasUserConsent ? PrivacyStatus.Allowed : PrivacyStatus.Rejected;

                // 同意結果を保持しておく
                var sharedPreference = getSharedPreference();
                var sharedPreferenceEditor = sharedPreference.Call<AndroidJavaObject>("edit");
                sharedPreferenceEditor.Call<AndroidJavaObject>("putInt", privacyStatusKey, (int)privacyStatus);
                // commit writes the value synchronously, and its bool result is not used.
                sharedPreferenceEditor.Call<bool>("commit");

                // コンセント取得完了を通知
                MAXAdsModuleBehaviour.Instance.RunOnUnityThread(() => onComplete());
            };

            // The dialog is shown over the current activity, and the proxy's onDismiss runs
            // saveAndCallback.
            userService.Call("showConsentDialog", MAXAdsAndroidHelper.GetCurrentActivity(), new OnConsentDialogDismissListener(saveAndCallback));
        }

        public PrivacyStatus GetSavedPrivacyStatus()
        {
            var sharedPreference = getSharedPreference();
            // When nothing has been saved, getInt returns 0, which is then cast to PrivacyStatus.
            var statusInt = sharedPreference.Call<int>("getInt", privacyStatusKey, 0);
            return (PrivacyStatus)statusInt;
        }

        private AndroidJavaObject getSharedPreference()
        {
            var contextClass = new AndroidJavaClass("android.content.Context");
            // Context.MODE_PRIVATE restricts the preference file to this app.
            var contextMode = contextClass.GetStatic<int>("MODE_PRIVATE");
            return MAXAdsAndroidHelper.GetCurrentActivity().Call<AndroidJavaObject>("getSharedPreferences", sharedPreferenceKey, contextMode);
        }
    }
}
