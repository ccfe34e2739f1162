/*
 * Shows the player's coin count from the ItemInfoObject singleton and animates it on each change.
 * Start writes the count, records the label's resting Y and subscribes to OnCoinCountChange, and
 * OnDestroy unsubscribes. A change runs a one-second DOTween after a 0.6 second delay. The tween
 * counts from the old value to the new one while the label bounces, then sets the exact final text
 * and resting Y.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コインの個数を表示するクラス
/// </summary>
public class CoinCount : MonoBehaviour
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private Button button;

    // コイン獲得演出
    private readonly Ease easing = Ease.OutCubic;
    private bool enable = true;
    // 演出前のテキストのY座標
    private float baseAnchoredPosY;

    public bool Enable
    {
        get => this.enable;
        set => this.enable = value;
    }

    private void Start()
    {
        ItemInfoObject itemInfoObject = ItemInfoObject.Instance;
        // 現在のコイン個数を取得して表示
        text.text = itemInfoObject.CoinItemCount.ToString();
        // Captured once so every animation bounces around the resting position, not around an
        // offset left by a tween that is still running.
        baseAnchoredPosY = (text.transform as RectTransform).GetAnchoredPosY();
        // イベント登録
        itemInfoObject.OnCoinCountChange += OnCoinCountChange;
    }

    private void OnDestroy()
    {
        ItemInfoObject itemInfoObject = ItemInfoObject.Instance;
        // イベント削除
        itemInfoObject.OnCoinCountChange -= OnCoinCountChange;
    }

    public IObservable<Unit> OnClickAsObservable()
    {
        // Returns null when no button is assigned, so callers must check before subscribing.
        return button == null ? null : button.OnClickAsObservable();
    }

    /// <summary>
    /// コインカウント変更イベント
    /// </summary>
    /// <param name="intPair">コインカウント</param>
    private void OnCoinCountChange(ItemInfoObject.IntPair intPair)
    {
        AnimateCountText(intPair.Before, intPair.After);
    }

    /// <summary>
    /// テキスト個数のアニメーションの再生
    /// </summary>
    /// <param name="before">変更前の個数</param>
    /// <param name="after">変更後の個数</param>
    /// <param name="delay">遅延秒</param>
    private void AnimateCountText(int before, int after, float delay = 0.6f)
    {
        RectTransform rectTransform = text.transform as RectTransform;
        float anchoredPosY = baseAnchoredPosY;
        // テキストをパタパタ変化させる演出
        DOTween.To(() => before, tweenValue =>
        {
            int currentCount = tweenValue;
            this.text.text = currentCount.ToString();

            // Parity picks the offset, so each integer step flips the label 1.2 units. Going from
            // 10 to 13, the label moves down at 11, up at 12 and down at 13.
            if (currentCount % 2 == 0)
            {
                rectTransform.SetAnchoredPosY(anchoredPosY + 1.2f);
            }
            else
            {
                rectTransform.SetAnchoredPosY(anchoredPosY - 1.2f);
            }
        }, after, 1f).SetEase(this.easing).SetDelay(delay).OnComplete(() =>
        {
            // 所持コイン数表示を変更
            text.text = after.ToString();
            // Y座標を変更
            rectTransform.SetAnchoredPosY(anchoredPosY);
        });
    }
}
