using System;
using System.Collections.Generic;
namespace Belravio
{
    /// <summary>
    /// Represents current status about EEA.
    /// </summary>
    public enum EEAStatus
    {
        /// <summary>
        /// Listed first, so None is the zero value any unset EEAStatus takes; it is a separate
        /// member from Unknown.
        /// </summary>
        None,
        InEEA,
        OutsideEEA,
        Unknown
    }

    /// <summary>
    /// Offers the same calls as GDPRConsentModulePlugin plus Initialize, but has no way to cancel
    /// the EEA status fetch.
    /// </summary>
    public interface GDPRConsentModule
    {
        void Initialize();

        /// <summary>
        /// Check if displaying gdpr is required or not.
        /// </summary>
        /// <param name="callback">The callback when EEAStatus is fetched completely.</param>
        void GetEEAStatus(Action<EEAStatus> callback);

        void ShowConsentDialog(Action onComplete = null);

        Dictionary<PrivacyType, PrivacyStatus> GetSavedData();
    }

    public interface GDPRConsentModulePlugin
    {
        /// <summary>
        /// Check if displaying gdpr is required or not.
        /// </summary>
        /// <param name="callback">The callback when EEAStatus is fetched completely.</param>
        void GetEEAStatus(Action<EEAStatus> callback);

        /// <summary>
        /// Display gdpr dialog in platform level.
        /// </summary>
        /// <param name="onComplete">The callback when it's closed.</param>
        void ShowConsentDialog(Action onComplete = null);

        /// <summary>
        /// Cancels to get eea status.
        /// </summary>
        void CanceGetEEAStatus();

        Dictionary<PrivacyType, PrivacyStatus> GetSavedData();
    }
}
