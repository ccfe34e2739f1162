/*
 * Names the Remote Config keys the game reads for ad timing, haptics, coin products and hints.
 * DefaultSettings supplies a fallback for each of them, used when a value cannot be fetched from
 * the API. Each key string is defined once and reused as its dictionary key, so a key and its
 * default cannot drift apart. The defaults are stored as boxed ints and bools, so readers must
 * cast to the matching type.
 */
using System.Collections.Generic;

public static class RemoteConfigConstant
{
    // ロード時に広告表示するかどうかのフラグ
    public static readonly string EnableAdNextGame = "ENABLE_AD_NEXT_GAME";

    // ロード時ゲーム広告表示タイミング 最初に広告非表示にする回数
    public static readonly string InitAdFreeTimeNext = "INIT_AD_FREE_TIME_NEXT";

    // iOSのHapticFeedbackを有効にするかどうか
    public static readonly string EnableFeatureIOSHaptic = "ENABLE_FEATURE_IOS_HAPTIC";

    // インタースティシャル広告の表示間隔（秒）
    public static readonly string InterstitialIntervalTimeSec = "INTERSTITIAL_INTERVAL_TIME_SEC";

    // アプリ内課金のコイン商品を有効にするかどうか
    public static readonly string EnableIAPProductCoin = "ENABLE_IAP_PRODUCT_COIN";

    // ヒントが発生する最初の値
    public static readonly string InitHintStage = "INIT_HINT_STAGE";

    /// <summary>
    /// Its default of 4 equals the RewardBonusStageBaseNumber constant in GameConst.
    /// </summary>
    public static readonly string RewardBonusStageBaseNumber = "REWARD_BONUS_STAGE_BASE_NUMBER";

    /// HINT の光の周期
    public static readonly string HintIconBlinkWaitTimeSec = "HINT_ICON_BLINK_WAIT_TIME_SEC";

    /// <summary>
    /// RemoteConfigのAPIから取得できない場合に使用するデフォルト値
    /// </summary>
    public static readonly Dictionary<string, object> DefaultSettings = new Dictionary<string, object>()
    {
        { InterstitialIntervalTimeSec, 120 },
            { EnableAdNextGame, true },
            { InitAdFreeTimeNext, 10 },
            { EnableFeatureIOSHaptic, true },
            { EnableIAPProductCoin, true },
            { InitHintStage, 10 },
            { RewardBonusStageBaseNumber, 4 },
            { HintIconBlinkWaitTimeSec, 7 },
    };
}
