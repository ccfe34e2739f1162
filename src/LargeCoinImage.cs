/*
 * Large single-coin display that picks one of three coin images and a multiplier label from the
 * reward type, then fades that image and a ring light in. SetCoinType must run before the fade
 * methods because they use the image it stores, and PrepareFadeIn should come before FadeIn so the
 * fade starts from zero alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LargeCoinImage : MonoBehaviour {

  [SerializeField]
  private Image coin10;
  [SerializeField]
  private Image coin50;
  [SerializeField]
  private Image coin100;

  [SerializeField]
  private Image ringLight;

  private Image currentImage;

  [SerializeField]
  private Text text;

  /// <summary>
  /// For example, Coin50 leaves only coin50 active, sets the label to ×50 and makes coin50 the
  /// image to fade; any other type hides all three and leaves the label and current image as they
  /// were.
  /// </summary>
  public LargeCoinImage SetCoinType(TreasureBoxController.RewardType rewardType) {
    coin10.SetActive(rewardType == TreasureBoxController.RewardType.Coin10);
    coin50.SetActive(rewardType == TreasureBoxController.RewardType.Coin50);
    coin100.SetActive(rewardType == TreasureBoxController.RewardType.Coin100);

    switch (rewardType) {
      case TreasureBoxController.RewardType.Coin10: {
          text.text = "×10";
          currentImage = coin10;
          break;
        }
      case TreasureBoxController.RewardType.Coin50: {
          text.text = "×50";
          currentImage = coin50;
          break;
        }
      case TreasureBoxController.RewardType.Coin100: {
          text.text = "×100";
          currentImage = coin100;
          break;
        }
    }

    return this;
  }

  public LargeCoinImage SetVisible(bool visible) {
    gameObject.SetActive(visible);
    return this;
  }

  public LargeCoinImage PrepareFadeIn() {
    ringLight.SetAlpha(0f);
    currentImage.SetAlpha(0f);
    return this;
  }

  /// <summary>
  /// The ring light and the coin fade together over the same time, 0.4 seconds by default.
  /// </summary>
  public LargeCoinImage FadeIn(float time = 0.4f) {
    ringLight.DOFade(1, time);
    currentImage.DOFade(1, time);
    return this;
  }
}
