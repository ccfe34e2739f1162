using System;
using System.Collections.Generic;
namespace Belravio
{
    public interface GDPRConsentMAXAdsPlugin
    {
        /// <summary>
        /// Unlike GDPRConsentManagerPlugin, onComplete has no default here, so callers must supply
        /// it.
        /// </summary>
        void ShowConsentDialog (Action onComplete);

        PrivacyStatus GetSavedPrivacyStatus ();
    }

    public interface GDPRConsentManagerPlugin
    {
        /// <summary>
        /// Check if displaying gdpr is required or not.
        /// </summary>
        /// <param name="callback">The callback when EEAStatus is fetched completely.</param>
        void GetEEAStatus(Action<EEAStatus> callback);

        void ShowConsentDialog(Action onComplete = null);

        void CanceGetEEAStatus();

        /// <summary>
        /// Maps each PrivacyType to its saved PrivacyStatus.
        /// </summary>
        Dictionary<PrivacyType, PrivacyStatus> GetSavedData();
    }
}
