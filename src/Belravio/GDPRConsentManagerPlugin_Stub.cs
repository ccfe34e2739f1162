/*
 * Placeholder consent plugin: always reports outside the EEA, completes the dialog immediately and
 * returns empty saved data, so every consent flow finishes synchronously.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belravio
{
    public class GDPRConsentManagerPlugin_Stub : GDPRConsentManagerPlugin
    {
        public void GetEEAStatus(Action<EEAStatus> callback)
        {
            callback(EEAStatus.OutsideEEA);
        }

        public void ShowConsentDialog(Action onComplete = null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void CanceGetEEAStatus() { }

        public Dictionary<PrivacyType, PrivacyStatus> GetSavedData()
        {
            // Empty rather than null, so no privacy type counts as saved.
            return new Dictionary<PrivacyType, PrivacyStatus>();
        }
    }
}
