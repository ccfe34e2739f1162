/*
 * One entry in the level list. Chainable setters fill in the label, stage count, color, completion
 * icon and lock state. The click stream emits the button itself, so a listener can read the
 * LevelNumber and IsLocked that the setters stored.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour
{
    private static readonly string LevelTextFormat = "Level {0}";
    private static readonly string StageCountTextFormat = "{0}/{1}";

    [SerializeField] private Button button;
    [SerializeField] private Image backGround;
    [SerializeField] private Text levelText;
    [SerializeField] private Image completeIcon;
    [SerializeField] private Image starIcon;
    [SerializeField] private Text clearStageCountText;
    [SerializeField] private Text lockedText;

    public int LevelNumber { get; private set; }
    public bool IsLocked { get; private set; }

    public IObservable<LevelSelectButton> OnClickAsAObservable()
    {
        return button.OnClickAsObservable().Select(_ => this);
    }

    public LevelSelectButton SetComplete(bool complete)
    {
        completeIcon.SetActive(complete);

        return this;
    }

    public LevelSelectButton SetLevelText(int level)
    {
        this.LevelNumber = level;
        // For example, level 3 shows "Level 3". LevelNumber is set only here.
        levelText.text = string.Format(LevelTextFormat, level);

        return this;
    }

    public LevelSelectButton SetCountText(int current, int total)
    {
        // For example, 42 and 100 give "42/100".
        clearStageCountText.text = string.Format(StageCountTextFormat, current, total);

        return this;
    }

    public LevelSelectButton SetColor(Color color)
    {
        backGround.color = color;

        return this;
    }

    public LevelSelectButton SetLock(bool isLock)
    {
        this.IsLocked = isLock;

        // A locked button shows the locked text in place of the star and stage count.
        lockedText.SetActive(isLock);
        starIcon.SetActive(!isLock);
        clearStageCountText.SetActive(!isLock);

        return this;
    }
}
