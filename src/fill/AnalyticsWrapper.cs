/*
 * Builds analytics events with their parameters and hands them to AnalyticsManager.Instance. Most
 * events carry the day count since install, and stage events name the stage as level_stage. Enum
 * member names are used directly as event names.
 */
using System;
using Belravio;

namespace fill
{
    public static class AnalyticsWrapper
    {
        /// <summary>
        /// Gives stage names such as "2_15" for level 2, stage 15.
        /// </summary>
        static readonly string StageNameFormat = "{0}_{1}";
        static readonly string ParamDay = "day";
        static readonly string ParamStageName = "stage_name";
        static readonly string ParamClearTime = "clear_time";

        static readonly string EventNameLaunch = "launch";

        static readonly string EventNamePurchased = "no_ads_purchased";

        /// <summary>
        /// Members are logged by ToString, so renaming one renames the event it sends.
        /// </summary>
        public enum AdEventName
        {
            ad_click_interstitial_stage_clear,
            ad_show_interstitial_stage_clear,
            ad_click_banner_footer,
            ad_watched_reward_movie_hint,
            ad_begin_reward_movie_hint,

        }

        public enum StageEventName
        {
            play_stage, // ステージに入った時
            clear_stage, // ステージをクリアした時
            use_hint, // ヒントを使った時
        }

        /// <summary>
        /// This is the only point that reaches AnalyticsManager. ModuleInitializer sets it up with
        /// a dummy module when personal data can't be collected, so in that case calls here reach
        /// that module.
        /// </summary>
        static void LogEvent(string name, params AnalyticsParameter[] parameters)
        {
            AnalyticsManager.Instance.LogEvent(name, parameters);
        }

        public static void LogLaunchEvent()
        {
            LogEvent(EventNameLaunch,
                new AnalyticsParameter(ParamDay, DayCountFromInstall()));
        }

        public static void LogStageEvent(StageEventName action, int level, int stage)
        {
            LogEvent(action.ToString(),
                new AnalyticsParameter(ParamDay, DayCountFromInstall()),
                new AnalyticsParameter(ParamStageName, StageName(level, stage)));
        }

        /// <summary>
        /// Adds the clear time in seconds as a third parameter.
        /// </summary>
        public static void LogStageEvent(StageEventName action, int level, int stage, long timeSec)
        {
             LogEvent(action.ToString(),
                 new AnalyticsParameter(ParamDay, DayCountFromInstall()),
                 new AnalyticsParameter(ParamStageName, StageName(level, stage)),
                 new AnalyticsParameter(ParamClearTime, timeSec));
        }

        /// <summary>
        /// Drops levels above 1 and stages above 30. For level 1, stage 7 this logs
        /// "clear_stage_1_07", padding the stage to two digits and sending no parameters.
        /// </summary>
        public static void LogStageProgressEvent(int level, int stage)
        {
            if (level > 1)
            {
                return;
            }

            if (stage > 30)
            {
                return;
            }

            LogEvent($"clear_stage_{level}_{stage:D2}");
        }

        public static void LogAdEvent(AdEventName eventName)
        {
            LogEvent(eventName.ToString(), new AnalyticsParameter(ParamDay, DayCountFromInstall()));
        }

        public static void LogAdEvent(AdEventName eventName, int level, int stage)
        {
            LogEvent(eventName.ToString(), new AnalyticsParameter(ParamDay, DayCountFromInstall()),
                     new AnalyticsParameter(ParamStageName, StageName(level, stage)));
        }

        public static void LogPurchasedEvent()
        {
            LogEvent(EventNamePurchased, new AnalyticsParameter(ParamDay, DayCountFromInstall()));
        }

        /// <summary>
        /// Measures from the install time that ModuleInitializer records, if it is absent, just
        /// before the launch event; uses local DateTime.Now.
        /// </summary>
        static double DayCountFromInstall()
        {
            var appInfoObject = ApplicationInfoObject.Instance;
            return appInfoObject.DayCountFromInstall(DateTime.Now);
        }

        static string StageName(int level, int stage)
        {
            return string.Format(StageNameFormat, level, stage);
        }
    }
}
