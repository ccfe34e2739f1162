/*
 * Reads and writes the player's settings and per-mode stage progress through CryptPlayerPrefs, all
 * through static members keyed by string constants. Sound and haptic flags default to true when
 * read. Each of the four modes, Beginner, Expert, Professional and Master, has per-level clear
 * counts and per-level completion arrays whose keys come from appending the level to a base key,
 * plus a summary count under an unsuffixed key. Per-level count setters exist only in editor
 * builds, while completion arrays can be written in any build.
 */
using BelravioLegacy;
using System.Diagnostics;
using UnityEngine;

namespace fill
{
    /// <summary>
    /// Although this is a MonoBehaviour, every shown member is static and no instance state is
    /// kept.
    /// </summary>
    public class PreferenceManager : MonoBehaviour
    {
        /// <summary>
        /// These strings are the stored keys; changing one makes the getters read a key that was
        /// never written, so saved values no longer reach them.
        /// </summary>
        const string KeyEnableSound = "KeyEnableSound";
        const string KeyEnableHapticFeedback = "KeyEnableHapticFeedback";
        /// <summary>
        /// The constant's name and its stored string differ; the string is what is saved.
        /// </summary>
        const string KeyLastPlayMode = "KeyPrevPlayMode";
        const string KeyVideoAdHintCount = "KeyVideoAdHintCount";
        const string KeyVideoAdFrequency = "KeyVideoAdFrequency";
        const string KeyInterstitialNextCount = "KeyInterstitialNextCount";
        const string KeyInterstitialNextFrequency = "KeyInterstitialNextFrequency";
        const string KeyEnableHintBlink = "KeyEnableHintBlink";

        //  --------------------------------------------
        // 初級用のスコア情報
        const string KeyUnlockedMaxStageBeginner = "KeyUnlockedMaxStageBeginner";
        /// <summary>
        /// Base keys for Beginner; the state and count keys get a "-level" suffix from
        /// GetLevelSuffixKey, while the summary key is used as is.
        /// </summary>
        const string KeyStageCompleteStateBeginner = "KeyStageCompleteStateBeginner";
        const string KeyStageCompleteCountBeginner = "KeyStageCompleteCountBeginner";
        const string KeyStageCompleteCountSummaryBeginner = "KeyStageCompleteCountSummaryBeginner";

        //  --------------------------------------------
        // 中級用のスコア情報
        const string KeyUnlockedMaxStageExpert = "KeyUnlockedMaxStageExpert";
        /// <summary>
        /// Expert follows the same key pattern as Beginner, plus a released key.
        /// </summary>
        const string KeyStageCompleteStateExpert = "KeyStageCompleteStateExpert";
        const string KeyStageCompleteCountExpert = "KeyStageCompleteCountExpert";
        const string KeyStageCompleteCountSummaryExpert = "KeyStageCompleteCountSummaryExpert";
        const string KeyReleasedExpert = "KeyReleasedExpert";

        //  --------------------------------------------
        // 上級用のスコア情報
        const string KeyUnlockedMaxStageProfessional = "KeyUnlockedMaxStageProfessional";
        const string KeyStageCompleteStateProfessional = "KeyStageCompleteStateProfessional";
        const string KeyStageCompleteCountProfessional = "KeyStageCompleteCountProfessional";
        const string KeyStageCompleteCountSummaryProfessional = "KeyStageCompleteCountSummaryProfessional";
        /// <summary>
        /// ReleasedProfessional reads this flag with false as its default.
        /// </summary>
        const string KeyReleasedProfessional = "KeyReleasedProfessional";

        //  --------------------------------------------
        // 極級用のスコア情報
        const string KeyUnlockedMaxStageMaster = "KeyUnlockedMaxStageMaster";
        const string KeyStageCompleteStateMaster = "KeyStageCompleteStateMaster";
        const string KeyStageCompleteCountMaster = "KeyStageCompleteCountMaster";
        const string KeyStageCompleteCountSummaryMaster = "KeyStageCompleteCountSummaryMaster";
        const string KeyReleasedMaster = "KeyReleasedMaster";

        public static bool EnableSound
        {
            // True is passed as the default, so sound counts as on until false is stored.
            get { return CryptPlayerPrefs.GetBool(KeyEnableSound, true); }
            set { CryptPlayerPrefs.SetBool(KeyEnableSound, value); }
        }

        public static bool EnableHapticFeedback
        {
            // Haptic feedback likewise counts as on until false is stored.
            get { return CryptPlayerPrefs.GetBool(KeyEnableHapticFeedback, true); }
            set { CryptPlayerPrefs.SetBool(KeyEnableHapticFeedback, value); }
        }

        public static int GetStageCompleteCountBeginner(int level)
        {
            // Reads one level's count with 0 passed as the default; for level 2 the key is
            // "KeyStageCompleteCountBeginner-2".
            return CryptPlayerPrefs.GetInt(GetLevelSuffixKey(KeyStageCompleteCountBeginner, level), 0);
        }

        /// <summary>
        /// Conditional on UNITY_EDITOR: calls are dropped in player builds, so these per-level
        /// counts can only be set from editor code.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void SetStageCompleteCountBeginner(int level, int value)
        {
            CryptPlayerPrefs.SetInt(GetLevelSuffixKey(KeyStageCompleteCountBeginner, level), value);
        }

        public static int StageCompleteCountSummaryBeginner
        {
            get { return CryptPlayerPrefs.GetInt(KeyStageCompleteCountSummaryBeginner, 0); }
            // The setter is private, so only PreferenceManager can change the summary.
            private set { CryptPlayerPrefs.SetInt(KeyStageCompleteCountSummaryBeginner, value); }
        }

        public static int GetStageCompleteCountExpert(int level)
        {
            // Same per-level key scheme as Beginner, using the Expert base key.
            return CryptPlayerPrefs.GetInt(GetLevelSuffixKey(KeyStageCompleteCountExpert, level), 0);
        }

        /// <summary>
        /// Editor-only like the Beginner setter.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public static void SetStageCompleteCountExpert(int level, int value)
        {
            CryptPlayerPrefs.SetInt(GetLevelSuffixKey(KeyStageCompleteCountExpert, level), value);
        }

        public static int StageCompleteCountSummaryExpert
        {
            get { return CryptPlayerPrefs.GetInt(KeyStageCompleteCountSummaryExpert, 0); }
            private set { CryptPlayerPrefs.SetInt(KeyStageCompleteCountSummaryExpert, value); }
        }

        public static int GetStageCompleteCountProfessional(int level)
        {
            // Same per-level key scheme, using the Professional base key.
            return CryptPlayerPrefs.GetInt(GetLevelSuffixKey(KeyStageCompleteCountProfessional, level), 0);
        }

        [Conditional("UNITY_EDITOR")]
        public static void SetStageCompleteCountProfessional(int level, int value)
        {
            CryptPlayerPrefs.SetInt(GetLevelSuffixKey(KeyStageCompleteCountProfessional, level), value);
        }

        public static int StageCompleteCountSummaryProfessional
        {
            get { return CryptPlayerPrefs.GetInt(KeyStageCompleteCountSummaryProfessional, 0); }
            private set { CryptPlayerPrefs.SetInt(KeyStageCompleteCountSummaryProfessional, value); }
        }

        public static bool ReleasedProfessional
        {
            // False by default, so Professional counts as not released until true is stored.
            get { return CryptPlayerPrefs.GetBool(KeyReleasedProfessional, false); }
            set { CryptPlayerPrefs.SetBool(KeyReleasedProfessional, value); }
        }

        public static int GetStageCompleteCountMaster(int level)
        {
            // Same per-level key scheme, using the Master base key.
            return CryptPlayerPrefs.GetInt(GetLevelSuffixKey(KeyStageCompleteCountMaster, level), 0);
        }

        [Conditional("UNITY_EDITOR")]
        public static void SetStageCompleteCountMaster(int level, int value)
        {
            CryptPlayerPrefs.SetInt(GetLevelSuffixKey(KeyStageCompleteCountMaster, level), value);
        }

        public static int StageCompleteCountSummaryMaster
        {
            get { return CryptPlayerPrefs.GetInt(KeyStageCompleteCountSummaryMaster, 0); }
            private set { CryptPlayerPrefs.SetInt(KeyStageCompleteCountSummaryMaster, value); }
        }

        /// <summary>
        /// Joins key and level with a hyphen: ("KeyStageCompleteStateMaster", 4) gives
        /// "KeyStageCompleteStateMaster-4". The level is not range-checked, so 0 or negative levels
        /// also produce keys.
        /// </summary>
        static string GetLevelSuffixKey(string key, int level)
        {
            return string.Format("{0}-{1}", key, level);
        }

        public static bool[] GetStageCompleteStateBeginner(int level)
        {
            // Asks CryptPlayerPrefs for 100 entries under this level's key, with false as the
            // default value.
            return CryptPlayerPrefs.GetBoolArray(GetLevelSuffixKey(KeyStageCompleteStateBeginner, level), 100, false);
        }

        public static void SetStageCompleteStateBeginner(int level, bool[] value)
        {
            // Stores the array as given; its length is not checked against the 100 the getter asks
            // for.
            CryptPlayerPrefs.SetBoolArray(GetLevelSuffixKey(KeyStageCompleteStateBeginner, level), value);
        }

        public static bool[] GetStageCompleteStateExpert(int level)
        {
            // Same as the Beginner state pair, with the Expert base key.
            return CryptPlayerPrefs.GetBoolArray(GetLevelSuffixKey(KeyStageCompleteStateExpert, level), 100, false);
        }

        public static void SetStageCompleteStateExpert(int level, bool[] value)
        {
            CryptPlayerPrefs.SetBoolArray(GetLevelSuffixKey(KeyStageCompleteStateExpert, level), value);
        }

        public static bool[] GetStageCompleteStateProfessional(int level)
        {
            // Same as the Beginner state pair, with the Professional base key.
            return CryptPlayerPrefs.GetBoolArray(GetLevelSuffixKey(KeyStageCompleteStateProfessional, level), 100, false);
        }

        public static void SetStageCompleteStateProfessional(int level, bool[] value)
        {
            CryptPlayerPrefs.SetBoolArray(GetLevelSuffixKey(KeyStageCompleteStateProfessional, level), value);
        }

        public static bool[] GetStageCompleteStateMaster(int level)
        {
            // Same as the Beginner state pair, with the Master base key.
            return CryptPlayerPrefs.GetBoolArray(GetLevelSuffixKey(KeyStageCompleteStateMaster, level), 100, false);
        }

        public static void SetStageCompleteStateMaster(int level, bool[] value)
        {
            CryptPlayerPrefs.SetBoolArray(GetLevelSuffixKey(KeyStageCompleteStateMaster, level), value);
        }
    }
}
