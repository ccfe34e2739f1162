/*
 * Shows the hint count held by the ItemInfoObject singleton in a Text label. Start writes the
 * current count and subscribes to OnHintCountChange, and OnDestroy unsubscribes. Each change event
 * replaces the text with the new value at once, without animation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ヒントの個数を表示するクラス
/// </summary>
public class HintCount : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private void Start()
    {
        ItemInfoObject itemInfoObject = ItemInfoObject.Instance;
        // 現在のヒント個数を取得して表示
        text.text = itemInfoObject.HintItemCount.ToString();
        // イベント登録
        itemInfoObject.OnHintCountChange += OnHintCountChange;
    }

    private void OnDestroy()
    {
        ItemInfoObject itemInfoObject = ItemInfoObject.Instance;
        // イベント削除
        itemInfoObject.OnHintCountChange -= OnHintCountChange;
    }

    /// <summary>
    /// ヒントカウント変更イベント
    /// </summary>
    /// <param name="intPair">ヒントカウント</param>
    private void OnHintCountChange(ItemInfoObject.IntPair intPair)
    {
        text.text = intPair.After.ToString();
    }
}
