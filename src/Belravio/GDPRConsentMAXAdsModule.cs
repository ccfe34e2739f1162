/*
 * Handles GDPR consent on top of the MAX ads SDK. Initialization and the EEA status go through the
 * shared MAXAdsInitializer. The consent dialog and the saved choice come from an Android plugin.
 */
using System;
using System.Collections.Generic;

namespace Belravio
{
    public class GDPRConsentMAXAdsModule : GDPRConsentModule
    {
        private GDPRConsentMAXAdsPlugin plugin = new GDPRConsentMAXAdsPlugin_Android();

        public void Initialize()
        {
            MAXAdsInitializer.Initialize();
        }

        public void GetEEAStatus(Action<EEAStatus> callback)
        {
            // The callback waits until initialization has reported, so it never receives the
            // default status that exists before initialization.
            MAXAdsInitializer.InvokeAfterInitialize(() => 
            {
                callback(MAXAdsInitializer.GetEEAStatus());
            });
        }

        public void ShowConsentDialog(Action onComplete = null)
        {
            plugin.ShowConsentDialog(onComplete);
        }
        
        /// <summary>
        /// The one saved status is copied to every PrivacyType value, so all privacy categories get
        /// the same answer.
        /// </summary>
        public Dictionary<PrivacyType, PrivacyStatus> GetSavedData()
        {
            var status = plugin.GetSavedPrivacyStatus();
            var dict = new Dictionary<PrivacyType, PrivacyStatus>();
            var values = Enum.GetValues(typeof(PrivacyType));
            foreach (var value in values)
            {
                dict[(PrivacyType) value] = status;
            }
            return dict;
        }
    }
}
