using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using Belravio;

namespace fill
{
    public static class LeaderboardAchievementManager
    {
        private static readonly int[][] LevelConvertTable = new int[][]
        {
            Enumerable.Range(1, 5).ToArray(),
            Enumerable.Range(6, 5).ToArray(),
            Enumerable.Range(11, 5).ToArray(),
            Enumerable.Range(16, 5).ToArray(), };

        private static readonly Dictionary<int, StageMode> ModeConvertTable = new Dictionary<int, StageMode>
        {
            { 0, StageMode.Beginner }, 
            { 1, StageMode.Expert },
            { 2, StageMode.Professional },
            { 3, StageMode.Master },
        };

        public static readonly Action<bool> DefaultCallBack = success =>
        {
        };

        private static readonly GPGSIds gpgsIds = new GPGSIds();

        //認証
        public static void Authenticate(Action<bool> callBack)
        {
            if (!Social.localUser.authenticated)
            {
                PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
                PlayGamesPlatform.InitializeInstance(config);
                PlayGamesPlatform.DebugLogEnabled = Debug.isDebugBuild;
                PlayGamesPlatform.Activate();
                Social.localUser.Authenticate(callBack);
            }
        }

        public static void ShowLeaderboard()
        {
            AuthenticateGameService(Social.ShowLeaderboardUI);
        }

        public static void ShowAchievement()
        {
            AuthenticateGameService(Social.ShowAchievementsUI);
        }

        //GPGへの認証(Credentialのみ)。認証済みなら、または認証が済んでから onAuthenticated を呼ぶ
        private static void AuthenticateGameService(Action onAuthenticated)
        {
            if (Social.localUser.authenticated)
            {
                onAuthenticated();
                return;
            }
            Authenticate(success => { if (success) onAuthenticated(); });
        }

        public static void SubmitLeaderboardCompleteCount()
        {
            if (!Social.localUser.authenticated)
            {
                return;
            }
            var count = StageClearInfo.Instance.ClearCount();
            Social.ReportScore(count, "YOUR_LEADERBOARD_ID", DefaultCallBack);
        }

        public static void SubmitAchievement(int level)
        {
            if (!Social.localUser.authenticated)
            {
                return;
            }
            var mode = (level - 1) / 5;
            var levelInMode = (level - 1) % 5 + 1;
            var stageMode = ModeConvertTable[mode];

            var info = StageClearInfo.Instance;
            var clearCountInLevel = info.ClearCountOfLevel(level);
            //検索対象のキーを求める
            var levelSet = LevelConvertTable.First(table => table.Contains(level));
            var clearCountInMode = levelSet.Sum(l => info.ClearCountOfLevel(l));
            var clearCountAll = info.ClearCount();

#if UNITY_ANDROID
            ReportProgressAndroid(stageMode, levelInMode, clearCountInLevel, clearCountInMode, clearCountAll);
#endif

#if UNITY_IOS
			ReportProgressiOS(stageMode, levelInMode, clearCountInLevel, clearCountInMode, clearCountAll);
#endif
        }

        static void ReportProgressAndroid(StageMode stageMode, int level, int completeCount, int completeCountMode, int completeCountAll)
        {
            // Android
            // mode1 = StageMode.Beginner
            // mode2 = StageMode.Expert
            // mode3 = StageMode.Professional
            // mode4 = StageMode.Master
            // num = 各Modeによってレベルが変わる部分の数字(1～5)

            string achievementIdFirst = getAchievementResourceIdFirst(stageMode, level);
            string achievementId10 = getAchievementResourceId10(stageMode, level);
            string achievementId50 = getAchievementResourceId50(stageMode, level);
            string achievementIdLevelAll = getAchievementResourceIdLevelAll(stageMode, level);
            string achievementIdModeAll = getAchievementResourceIdModeAll(stageMode);
            string achievementIdAll = AchievementIdByKey("achievement_clear_all_stages");

            ReportProgress(achievementIdFirst, 100);
            ReportProgress(achievementId10, GetProgressAchievement(completeCount, 10));
            ReportProgress(achievementId50, GetProgressAchievement(completeCount, 50));
            ReportProgress(achievementIdLevelAll, GetProgressAchievement(completeCount, 100));
            ReportProgress(achievementIdModeAll, GetProgressAchievement(completeCountMode, 500));
            ReportProgress(achievementIdAll, GetProgressAchievement(completeCountAll, 2000));

        }

        static void ReportProgress(string achievementID, double progress)
        {
            Social.ReportProgress(achievementID, progress, DefaultCallBack);
        }

        private static string AchievementIdByKey(string achievementKey)
        {
            var _type = gpgsIds.GetType();
            var _fieldInfo = _type.GetField(achievementKey);
            return (string)_fieldInfo.GetValue(gpgsIds);
        }

        public static string getAchievementResourceIdFirst(StageMode mode, int level)
        {
            return AchievementIdByKey("achievement_clear_" + mode.GetLowerName() + "lv" + level + "_first_stage");
        }

        public static string getAchievementResourceId10(StageMode mode, int level)
        {
            return AchievementIdByKey("achievement_clear_" + mode.GetLowerName() + "lv" + level + "_10_stages");
        }

        public static string getAchievementResourceId50(StageMode mode, int level)
        {
            return AchievementIdByKey("achievement_clear_" + mode.GetLowerName() + "lv" + level + "_50_stages");
        }

        public static string getAchievementResourceIdLevelAll(StageMode mode, int level)
        {
            return AchievementIdByKey("achievement_clear_all_" + mode.GetLowerName() + "lv" + level + "_stages");
        }

        public static string getAchievementResourceIdModeAll(StageMode mode)
        {
            return AchievementIdByKey("achievement_clear_all_" + mode.GetLowerName() + "_stages");
        }

        static void ReportProgressiOS(StageMode stageMode, int level, int completeCount, int completeCountMode, int completeCountAll)
        {
            // iOS
            // mod1 = beginner
            // mod2 = expert
            // mod3 = professional
            // mod4 = master
            // LV = 1～5

            var mode = stageMode.GetName().ToLower();

            string achievementIdFirst = string.Format("clear_{0}_lv{1}_1_stages", mode, level);
            string achievementId10 = string.Format("clear_{0}_lv{1}_10_stages", mode, level);
            string achievementId50 = string.Format("clear_{0}_lv{1}_50_stages", mode, level);
            string achievementIdLevelAll = string.Format("clear_{0}_lv{1}_100_stages", mode, level);
            string achievementIdModeAll = string.Format("clear_{0}_500_stages", mode);
            string achievementIdAll = "clear_2000_stages";

            ReportProgress(achievementIdFirst, 100);
            ReportProgress(achievementId10, GetProgressAchievement(completeCount, 10));
            ReportProgress(achievementId50, GetProgressAchievement(completeCount, 50));
            ReportProgress(achievementIdLevelAll, GetProgressAchievement(completeCount, 100));
            ReportProgress(achievementIdModeAll, GetProgressAchievement(completeCountMode, 500));
            ReportProgress(achievementIdAll, GetProgressAchievement(completeCountAll, 2000));
        }

        static double GetProgressAchievement(int count, int total)
        {
            var v = ((double)count / (double)total) * 100;

            return 100 < v ? 100 : v;
        }
    }
}
