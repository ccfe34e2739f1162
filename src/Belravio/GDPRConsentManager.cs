/*
 * Decides at startup, before the first scene loads, whether privacy consent must be collected, and
 * releases waiting callbacks once that is settled. Initialize picks the first consent module class
 * that resolves and asks it for stored choices. It then either applies those choices at once, or
 * asks for EEA status and shows the dialog when the user is, or may be, in the EEA. Applying
 * choices means creating each configured privacy controller by class name and giving it the status
 * for its privacy type. All state is static and shared: the chosen module, the consented flag, and
 * the callbacks that RegisterConsentedCallback queues until consentComplete runs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belravio
{
    public class GDPRConsentManager
    {
        /// <summary>
        /// Callbacks waiting for consent, keyed by privacy type; consentComplete walks the
        /// configured type list, so a list stored under a type missing from that config never runs.
        /// </summary>
        private static Dictionary<PrivacyType, List<Action>> consentedCallbackDict = new Dictionary<PrivacyType, List<Action>>();
        /// <summary>
        /// Set by consentComplete; from then on RegisterConsentedCallback runs callbacks
        /// immediately instead of queuing them.
        /// </summary>
        private static bool concented = false;
        /// <summary>
        /// Tried in order and the first name Type.GetType resolves wins, so the MAX Ads module is
        /// chosen when both are present.
        /// </summary>
        private static string[] gdprConsentModuleClasses =
        {
            "Belravio.GDPRConsentMAXAdsModule",
            "Belravio.GDPRConsentBelravioModule"
        };
        private static GDPRConsentModule module;

        public GDPRConsentManager() { }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            // With GDPR disabled no module is created and every queued callback fires right away.
            if (!AppConfig.Instance.PrivacySetting.GDPREnabled)
            {
                consentComplete();
                return;
            }

            foreach (var className in gdprConsentModuleClasses)
            {
                // Type.GetType returns null for a name not found in the loaded assemblies, so an
                // absent module is skipped.
                var gdprType = Type.GetType(className);
                if (gdprType == null)
                {
                    continue;
                }

                module = (GDPRConsentModule)Activator.CreateInstance(gdprType);
                break;
            }

            if (module == null)
            {
                throw new Exception("GDPRConsentModule is not exists.");
            }

            module.Initialize();

            // 過去にUserContentに同意したかどうかで分岐
            var savedData = module.GetSavedData();
            // Stored choices count only if they cover every configured privacy type with a status
            // other than None; e.g. two configured types with one stored as None falls through to
            // the EEA check.
            if (savedData != null && AppConfig.Instance.PrivacySetting.PrivacyTypeSettingList.All(t => savedData.ContainsKey(t.PrivacyType) && savedData[t.PrivacyType] != PrivacyStatus.None))
            {
                setPrivacyStatus(savedData);
                consentComplete();
            }
            else // 過去に拒否・同意ともしたことがない場合はダイアログ表示チェック
            {
                // EEAで表示するかどうかを判別して、必要な場合のみGDPRダイアログ表示
                module.GetEEAStatus(eeaStatus =>
                {
                    // Unknown is handled like InEEA, so the dialog is shown whenever location
                    // cannot be determined.
                    if (eeaStatus == EEAStatus.InEEA || eeaStatus == EEAStatus.Unknown)
                    {
                        module.ShowConsentDialog(() =>
                        {
                            // Read again after the dialog closes so the choices just made are the
                            // ones applied.
                            savedData = module.GetSavedData();
                            setPrivacyStatus(savedData);
                            consentComplete();
                        });
                    }
                    else
                    {
                        consentComplete();
                    }
                });
            }
        }

        private static void consentComplete()
        {
            concented = true;

            foreach (var p in AppConfig.Instance.PrivacySetting.PrivacyTypeSettingList)
            {
                if (consentedCallbackDict.ContainsKey(p.PrivacyType))
                {
                    consentedCallbackDict[p.PrivacyType].ForEach(a => a());
                }
            }
        }

        /// <summary>
        /// A configured type may list several controller classes; each gets a new instance and the
        /// type's status, or None when the dictionary is null or lacks that type.
        /// </summary>
        private static void setPrivacyStatus(Dictionary<PrivacyType, PrivacyStatus> privacyStatusDict)
        {
            foreach (var p in AppConfig.Instance.PrivacySetting.PrivacyTypeSettingList)
            {
                 foreach (var p2 in p.PrivacyControllerClassNames)
                 {
                     var type = Type.GetType(p2);
                     var controller = (PrivacyController)Activator.CreateInstance(type);
                     var status = PrivacyStatus.None;
                     if (privacyStatusDict != null && privacyStatusDict.ContainsKey(p.PrivacyType))
                     {
                         status = privacyStatusDict[p.PrivacyType];
                     }

                     controller.SetPrivacyStatus(status);
                }
            }
        }

        public static void RegisterConsentedCallback(Action callback, PrivacyType privacyType)
        {
            if (!AppConfig.Instance.PrivacySetting.GDPREnabled || concented) //GDPR無効、もしくは同意済みの場合は即コールバック実行
            {
                callback();
                return;
            }

            // Lists are created on first use and duplicates are kept, so a callback registered
            // twice runs twice.
            if (!consentedCallbackDict.ContainsKey(privacyType))
            {
                consentedCallbackDict[privacyType] = new List<Action>();
            }

            consentedCallbackDict[privacyType].Add(callback);
        }

        public static void GetEEAStatus(Action<EEAStatus> callback)
        {
            module.GetEEAStatus(callback);
        }

        /// <summary>
        /// Applies the new statuses but does not call consentComplete, so queued callbacks are not
        /// run from here.
        /// </summary>
        public static void ShowConsentDialog(Action onComplete = null)
        {
            module.ShowConsentDialog(() =>
            {
                var savedData = module.GetSavedData();
                setPrivacyStatus(savedData);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        public static Dictionary<PrivacyType, PrivacyStatus> GetSavedData()
        {
            return module.GetSavedData();
        }
    }
}
