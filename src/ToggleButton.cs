/*
 * Swaps between two child visuals on one Button. NormalState shows normal and hides toggle,
 * ToggleState does the reverse, and Awake starts in the normal state. Clicks are exposed as the
 * button's click stream, and switching state on a click is left to the subscriber.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 切り替え可能なボタン
///   * normalとtoggleはbuttonの子供である必要があります
///   * normalとtoggleのヒットエリアはbuttonと同じでなければなりません
/// </summary>
public class ToggleButton : MonoBehaviour
{
    [SerializeField]
    private GameObject normal, toggle;
    [SerializeField]
    private Button button;

    private void Awake()
    {
        // ノーマル状態にする
        NormalState();
    }

    public void NormalState()
    {
        normal.SetActive(true);
        toggle.SetActive(false);
    }

    public void ToggleState()
    {
        normal.SetActive(false);
        toggle.SetActive(true);
    }

    public IObservable<Unit> OnClickAsObservable()
    {
        return button.OnClickAsObservable();
    }
}
