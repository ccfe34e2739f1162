/*
 * Sets up the game-wide singleton that holds the chosen stage mode, level and number, plus the
 * display resolution scale.
 */
using BelravioLegacy;
using UnityEngine;

namespace fill
{
    public class GameManager : Singleton<GameManager>
    {
        public StageMode PlayStageMode { get; set; }
        public int PlayStageLevel { get; set; }
        public int PlayStageNumber { get; set; }
        public float DisplayResolutionScale { get; private set; }

        protected override void Setup()
        {
            // Caps the frame rate at 30 and turns off multi-touch, then resets the selection to
            // Beginner, level 1, number 1.
            Application.targetFrameRate = 30;
            Input.multiTouchEnabled = false;
            // 選択情報を初期化
            PlayStageMode = StageMode.Beginner;
            PlayStageLevel = 1;
            PlayStageNumber = 1;

            // 解像度情報を取得
            DisplayResolutionScale = NativePlugin.GetDisplayResolutionScale();
        }
    }
}
