/*
 * Shows one of three coin images picked by reward type, plus a light that marks a win, and
 * forwards result and fade calls to the picked coin. SetCoinType must run before SetResult or the
 * fade methods, since those act on the coin it stores in currentCoin.
 */
using UnityEngine;
using UnityEngine.UI;
using static TreasureBoxController;

public class CompositCoinImage : MonoBehaviour {

  [SerializeField]
  private CoinImage coin10;

  [SerializeField]
  private CoinImage coin50;

  [SerializeField]
  private CoinImage coin100;

  [SerializeField]
  private GameObject light;

  private CoinImage currentCoin;

  /// <summary>
  /// A reward type other than the three coin values leaves currentCoin unchanged while all three
  /// coins are hidden.
  /// </summary>
  public CompositCoinImage SetCoinType (RewardType rewardType) {
    switch (rewardType) {
      case RewardType.Coin10: {
          currentCoin = coin10;
          break;
        }
      case RewardType.Coin50: {
          currentCoin = coin50;
          break;
        }
      case RewardType.Coin100: {
          currentCoin = coin100;
          break;
        }
    }

    coin10.SetActive (rewardType == RewardType.Coin10);
    coin50.SetActive (rewardType == RewardType.Coin50);
    coin100.SetActive (rewardType == RewardType.Coin100);

    return this;
  }

  /// <summary>
  /// The same flag drives the light and the coin, so a win shows the light and colors the coin, and
  /// a loss hides the light and grays the coin.
  /// </summary>
  public CompositCoinImage SetResult (bool visible) {
    light.SetActive (visible);
    currentCoin.SetResult (visible);
    return this;
  }

  public void PrepareFadeIn() {
    currentCoin.PrepareFadeIn();
  }

  public void FadeIn(float time = 0.4f) {
    currentCoin.FadeIn(time);
  }
}
