/*
 * Builds the level list. Awake creates one button per level under the scroll content; it sets the
 * button's color, label, cleared-stage count out of 100, completion and lock state, and collects
 * its click stream. OnCellClickAsObservable merges those streams into one. Buttons and streams are
 * kept in level order, with index i holding level i + 1. On resume from pause only the lock state
 * is recomputed.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

using BelravioLegacy;
using fill;
using UnityEngine.UI;

public class LevelSelectScrollView : MonoBehaviour
{
    [SerializeField] private RectTransform scrollContent;
    [SerializeField] private LevelSelectButton levelSelectButtonPrefab;
    /// <summary>
    /// Filled in Awake, which runs before any Start, so the controller's Start can merge the buttons.
    /// </summary>
    private List<IObservable<LevelSelectButton>> buttonObservables;
    private List<LevelSelectButton> levelSelectButtons;

    private void Awake()
    {
        this.buttonObservables = new List<IObservable<LevelSelectButton>>();
        this.levelSelectButtons = new List<LevelSelectButton>();
        var countOfLevels = GameConst.CountOfLevels;
        var stageClearInfo = StageClearInfo.Instance;
        var itemInfoObject = ItemInfoObject.Instance;
        for (int i = 0; i < countOfLevels; i += 1)
        {
            int level = i + 1;
            var levelSelectButton = Instantiate(levelSelectButtonPrefab);
            this.levelSelectButtons.Add(levelSelectButton);
            // A level is unlocked if any of three checks passes, and the first true one skips the
            // rest.
            bool isUnlock = stageClearInfo.IsLevelUnlock(level) ||
                                    itemInfoObject.HasUnlockItem(level) ||
                                    stageClearInfo.AnyStageClear(level);
            levelSelectButton.SetColor(ColorPalette.GetLevelColor(level))
                .SetLevelText(level)
                .SetCountText(stageClearInfo.ClearCountOfLevel(level), 100)
                .SetComplete(stageClearInfo.MaxClearStageOfLevel(level) == 100)
                .SetLock(!isUnlock);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            levelSelectButton.transform.SetParent(scrollContent, false);
            levelSelectButton.name = $"levelSelectButton {level}";
            buttonObservables.Add(levelSelectButton.OnClickAsAObservable());
        }
    }

    /// <summary>
    /// On resume the lock state is refreshed, since unlocks may have changed while paused. It uses
    /// the same check as Start.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            return;
        }

        // Guards against a resume event arriving before Awake has built the buttons.
        if (levelSelectButtons == null)
        {
            return;
        }

        var stageClearInfo = StageClearInfo.Instance;
        var itemInfoObject = ItemInfoObject.Instance;
        var countOfLevels = GameConst.CountOfLevels;
        for (int i = 0; i < countOfLevels; i += 1)
        {
            int level = i + 1;
            bool isUnlock = stageClearInfo.IsLevelUnlock(level) ||
                    itemInfoObject.HasUnlockItem(level) ||
                    stageClearInfo.AnyStageClear(level);
            var levelSelectButton = levelSelectButtons[i];
            // Only the lock is refreshed here; counts and completion icons keep their Awake
            // values.
            levelSelectButton.SetLock(!isUnlock);
        }
    }

    public IObservable<LevelSelectButton> OnCellClickAsObservable()
    {
        // Merges the list as it is at call time, so call this after Awake has filled it.
        return Observable.Merge(buttonObservables);
    }

    public void SetScrollIndex(int index)
    {
        // Each index step is 63 units, so index 4 gives y = 252.
        scrollContent.SetAnchoredPosY(index * 63f);
    }
}
