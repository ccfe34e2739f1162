/*
 * Wires the level select screen. Clicking an unlocked level stores its number in GameManager and
 * loads StageSelect, clicking a locked one opens the lock dialog, and the close button returns to
 * Main. On start the list scrolls to the highest cleared level and the total clear count is shown.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Belravio;
using Audio = Belravio.Audio;
using BelravioLegacy;

using fill;

public class LevelSelectController : MonoBehaviour
{
    private static readonly string ClearCountFormat = "{0}/{1}";

    [SerializeField] private Button closeButton;
    [SerializeField] private Text clearCountText;
    [SerializeField] private LevelSelectScrollView scrollView;

    private void Start()
    {
        scrollView.OnCellClickAsObservable().Subscribe(levelSelectButton =>
        {
            var audioManager = AudioManager.Instance;
            audioManager.PlaySE(Audio.SE.se_select);

            var levelNumber = levelSelectButton.LevelNumber;

            if (levelSelectButton.IsLocked)
            {
                var dialogManager = DialogManager.Instance;
                dialogManager.ShowLevelLockDialog(levelNumber, levelNumber - 1);
            }
            else
            {
                GameManager.Instance.PlayStageLevel = levelNumber;
                SceneManager.LoadScene("StageSelect");
            }
        });

        var stageClearInfo = StageClearInfo.Instance;
        var maxClearLevel = stageClearInfo.MaxClearLevel();
        // For example, MaxClearLevel 5 gives index 4, which the scroll view turns into a y offset
        // of 252.
        scrollView.SetScrollIndex(maxClearLevel - 1);

        closeButton.OnClickAsObservable().Subscribe(_ =>
        {
            AudioManager.Instance.PlaySE(Audio.SE.se_select);
            SceneManager.LoadScene("Main");
        });
        // For example, 150 cleared stages show as "150/2000".
        clearCountText.text = string.Format(ClearCountFormat, 
                     StageClearInfo.Instance.ClearCount(),
                     2000);
    }
}
