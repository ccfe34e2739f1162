/*
 * Contract for a component that accepts a consent status and reports its name, privacy category
 * and policy URL, together with the two categories and three statuses it uses.
 */
using UnityEngine;
namespace Belravio
{
    public interface PrivacyController
    {
        void SetPrivacyStatus(PrivacyStatus status);

        PrivacyInfo GetPrivacyInfo();
    }

    public class PrivacyInfo
    {
        public string Name;
        public PrivacyType PrivacyType;
        public string PrivacyPolicyUrl;
    }

    public enum PrivacyType
    {
        Analytics,
        Advertisement
    }

    public enum PrivacyStatus
    {
        None,
        Allowed,
        Rejected
    }

}
