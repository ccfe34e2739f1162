/*
 * Collects fixed game settings: the location API endpoint and authorization header, the 6 by 8
 * panel size, level and stage counts, hint stage numbers, the hint fill rate and the bonus stage
 * base number. MaxStage is derived from MaxLevel, so changing MaxLevel changes it too. The const
 * fields are compiled into their callers, while the static readonly fields are read at run time.
 */
using UnityEngine;

namespace fill {

    public static class GameConst {
        /// <summary>位置情報取得用APIサーバURL</summary>
        public static readonly string LocationAPIUrl = "https://location-api.example";
        /// <summary>位置情報取得用APIを呼び出すときヘッダ名</summary>
        public static readonly string LocationAPIHeaderName = "Authorization";
        /// <summary>位置情報取得用APIを呼び出すときのヘッダ値</summary>
        public static readonly string LocationAPIHeaderValue = "Bearer YOUR_LOCATION_API_TOKEN";

        /// <summary>キャンパスは 6X8 の大きさ</summary>
        public static readonly Vector2 MaxPanel = new Vector2(6, 8);

        /// <summary>一つのエリアに含まれるステージの数</summary>
        public static readonly int CountOfLevels = 20;

        /// <summary>最大のエリア数（現在5種類のエリア） x マスの種類（現在4種類のマス）</summary>
        public const int MaxLevel = 20;

        /// <summary>最大のステージ数（各エリア20ステージあり、現在5種類のエリアがある）</summary>
        public const int MaxStage = MaxLevel * 5;

        /// <summary>全て初クリアした時のステージ数</summary>
        public static readonly int StageClearCountOfRegisterPush = 12;

        /// <summary>エリア1のボーナス問題を解くためにエリア1のステージ数が何個より多いステージが必要か</summary>
        public static readonly int StageNumberOfLevel1ExtraBonusStage = 10;

        /// <summary>ヒントで1クリックごとに5ポイント埋まる</summary>
        public const double CellCountPerHint = 5.0;

        /// <summary>
        /// ヒントが発生するステージ
        /// </summary>
        public static readonly int[] StageNumbersOfHintStages = { 20, 40, 60, 80, 100 };

        /// <summary>
        /// ステージ数の最大
        /// </summary>
        public const int MaxStageCountOfAll = 2000;

        /// <summary>
        /// ボーナスステージ基準番号
        /// </summary>
        public const int RewardBonusStageBaseNumber = 4;
    }
}
