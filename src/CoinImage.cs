/*
 * Shows one coin as won or lost, using a colored or grayed-out image and a label tinted green or
 * gray; PrepareFadeIn sets both images transparent so FadeIn can bring them back up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CoinImage : MonoBehaviour {

  [SerializeField]
  private Image colordCoin;

  [SerializeField]
  private Image grayOutCoin;

  [SerializeField]
  private Text text;

  public static readonly Color32 green = new Color32(0x33, 0xff, 0x66, 0xff);
  public static readonly Color32 gray = new Color32(0xCC, 0xCC, 0xCC, 0xff);

  public CoinImage SetResult(bool win) {
    colordCoin.SetActive(win);
    grayOutCoin.SetActive(!win);

    text.color = win ? green : gray;
    return this;
  }

  public CoinImage PrepareFadeIn() {
    colordCoin.SetAlpha(0);
    grayOutCoin.SetAlpha(0);
    return this;
  }

  /// <summary>
  /// Both images are tweened to full opacity over time seconds, so whichever image SetResult left
  /// active is the one seen fading in.
  /// </summary>
  public CoinImage FadeIn(float time = 0.4f, Action onComplete = null) {
    colordCoin.DOFade(1, time);
    grayOutCoin.DOFade(1, time);
    return this;
  }
}
