/*
 * Shop dialog that sells in-app purchase items, offers a rewarded video for free coins and plays a
 * select sound on its buttons. Start wires the close, video and sound handlers at once. Price
 * labels and purchase handlers wait for Setup, which runs immediately if the purchase module is
 * ready or later from its initialized event; a flag keeps it to one run. Purchase routes each
 * store result to a success effect or a dialog. The nested calculator turns pack prices into a
 * per-coin discount percentage.
 */
using System;
using Belravio;
using Belravio.Audio;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialog : MonoBehaviour {
  [SerializeField]
  Button restoreButton;
  [SerializeField]
  Text restoreButtonLabel;
  [SerializeField]
  Button cancelButton;

  [SerializeField]
  Text hintText;

  [SerializeField]
  private Transform coinCount;

  [SerializeField]
  private ShopItemTitleSubCell removeAdsItemButton;
  [SerializeField]
  private ShopItemCell coin1000Button;
  [SerializeField]
  private ShopItemCell coin2000Button;
  [SerializeField]
  private ShopItemCell coin8000Button;
  [SerializeField]
  private ShopItemCell movieHintItemButton;

  /// <summary>
  /// Purchase buttons take the first click and ignore further clicks for three seconds, so rapid
  /// taps do not start repeated purchases.
  /// </summary>
  static readonly TimeSpan ThrottleTimeSec = TimeSpan.FromSeconds (3.0);

  /// <summary>
  /// For example, a percentage of 17 is shown as "17% free".
  /// </summary>
  static readonly string DiscountPercentFormat = "{0}% free";

  /// <summary>
  /// Set on Setup's first run so buttons are not subscribed twice if Setup is reached again.
  /// </summary>
  bool isInitialized;

  private void Start () {
    var audioManager = AudioManager.Instance;
    var itemInfo = ItemInfoObject.Instance;
    hintText.text = itemInfo.HintItemCount.ToString ();

    // 閉じる
    cancelButton.OnClickAsObservable ().Subscribe (_ => {
      Hide ();
    });

    // 動画
    movieHintItemButton.OnClickAsObservable ().Subscribe (_ => {
      ShowMovieHint ();
    });

    // 戻すボタン
    if (RuntimeHelper.IsAndroid) {
      // On Android the restore button is hidden; on iOS Setup gives it a label.
      restoreButton.SetActive (false);
    }

    // SE
    Observable.Merge (
      restoreButton.OnClickAsObservable (),
      cancelButton.OnClickAsObservable (),
      removeAdsItemButton.OnClickAsObservable (),
      coin1000Button.OnClickAsObservable (),
      coin2000Button.OnClickAsObservable (),
      coin8000Button.OnClickAsObservable (),
      movieHintItemButton.OnClickAsObservable ()
    ).Subscribe (_ => {
      // Each of the seven buttons plays the select sound on click, independent of the throttled
      // purchase handlers.
      audioManager.PlaySE (SE.se_select);
    });

    var module = IAPManager.Instance.GetModule () as UnityIAPModule;
    // The module's Initialized flag chooses between running Setup now and waiting for the
    // listener's initialized event.
    if (module.Initialized) {
      Setup ();
    } else {
      IAPManager.Instance.Listener.OnInitialized += Setup;
      // Only on the waiting path: when remote config finishes fetching, the three coin pack
      // buttons are shown or hidden by the EnableIAPProductCoin flag; AddTo ties this subscription
      // to the dialog's lifetime.
      RemoteConfigWrapper.OnFetchCompletedAsObservable ().Subscribe (_ => {
        var enable = RemoteConfigWrapper.GetBool (RemoteConfigConstant.EnableIAPProductCoin);
        coin1000Button.SetActive (enable);
        coin2000Button.SetActive (enable);
        coin8000Button.SetActive (enable);
      }).AddTo (this);
    }
  }

  private void Hide () {
    // Removing the handler first keeps a later initialization from calling Setup on a destroyed
    // dialog; particles are hidden because ShowEffect may have left them showing.
    IAPManager.Instance.Listener.OnInitialized -= Setup;
    DialogManager.Instance.HideRewardParticle ();
    Destroy (gameObject);
  }

  private void Setup () {
    if (isInitialized)
      return;

    isInitialized = true;

    var text = TextManager.Instance;
    var dialog = DialogManager.Instance;

    // 戻すボタン
    if (RuntimeHelper.IsIOS) {
      restoreButtonLabel.text = text.GetText (TextData.restore_button_text);
      restoreButton.OnClickAsObservable ().Subscribe (_ => {
      });
    }

    var itemInfoObject = ItemInfoObject.Instance;
    var iapManager = IAPManager.Instance;

    // 広告削除ボタン
    if (itemInfoObject.HasRemoveAdsItem) {
      removeAdsItemButton.SetActive (false);
    } else {
      var metadata = iapManager.GetMetadata (IAPProduct.RemoveAds);
      // Missing metadata gives an empty price label.
      var price = metadata == null ? string.Empty : metadata.LocalizedPriceString;
      removeAdsItemButton.LocalProductName = TextManager.Instance.GetText(TextData.purchase_item_remove_ads);
      removeAdsItemButton.LocalizedPrice = price;
      // On success the item is hidden; every result also gets the dialog or effect from Purchase.
      removeAdsItemButton.OnClickAsObservable ().ThrottleFirst (ThrottleTimeSec).Subscribe (_ => {
        Purchase (IAPProduct.RemoveAds, (product, result) => {
          if (result == IAPResult.Succeed) {
            removeAdsItemButton.SetActive (false);
          }
        });
      });
    }

    SetMetadata (coin1000Button, IAPProduct.Coin1000);
    coin1000Button.OnClickAsObservable ().ThrottleFirst (ThrottleTimeSec).Subscribe (_ => {
      Purchase (IAPProduct.Coin1000);
    });

    SetMetadata (coin2000Button, IAPProduct.Coin2000);
    coin2000Button.OnClickAsObservable ().ThrottleFirst (ThrottleTimeSec).Subscribe (_ => {
      Purchase (IAPProduct.Coin2000);
    });

    SetMetadata (coin8000Button, IAPProduct.Coin8000);
    coin8000Button.OnClickAsObservable ().ThrottleFirst (ThrottleTimeSec).Subscribe (_ => {
      Purchase (IAPProduct.Coin8000);
    });

    // The discount base is the 1000-coin pack's price per coin.
    var unitPrice = iapManager.GetMetadata (IAPProduct.Coin1000).LocalizedPrice;
    var disCountCalculator = new DisCountCalculator (unitPrice, 1000);

    var unitPrice2000 = iapManager.GetMetadata (IAPProduct.Coin2000).LocalizedPrice;
    // If 1000 coins cost 1.00 and 2000 cost 1.80, the per-coin prices are 0.001 and 0.0009, so
    // (0.001 - 0.0009) / 0.001 * 100 gives "10% free".
    var percent2000 = disCountCalculator.CalcPercentAsInt (unitPrice2000, 2000);
    coin2000Button.DiscountPercent = string.Format (DiscountPercentFormat, percent2000);

    var unitPrice8000 = iapManager.GetMetadata (IAPProduct.Coin8000).LocalizedPrice;
    var percent8000 = disCountCalculator.CalcPercentAsInt (unitPrice8000, 8000);
    coin8000Button.DiscountPercent = string.Format (DiscountPercentFormat, percent8000);
  }

  private static void SetMetadata (ShopItemCell button, IAPProduct product) {
    var metadata = IAPManager.Instance.GetMetadata (product);
    // Leaves the price label as it was when the store has no metadata for the product.
    if (metadata == null)
      return;
    button.LocalizedPrice = metadata.LocalizedPriceString;
  }

  private void Purchase (IAPProduct iapProduct, Action<IAPProduct, IAPResult> callBack = null) {
    var iapManager = IAPManager.Instance;
    var dialog = DialogManager.Instance;
    // Results other than the three listed show no dialog, but the optional callback still receives
    // every result, after any dialog is shown.
    iapManager.Purchase (iapProduct, (product, result) => {
      switch (result) {
        case IAPResult.Succeed: {
            ShowEffect (product);
            break;
          }

        case IAPResult.Failed: {
            dialog.ShowIAPErrorDialog ();
            break;
          }

        case IAPResult.Cancelled: {
            dialog.ShowUserCancelDialog ();
            break;
          }
      }
      if (callBack != null) {
        callBack (product, result);
      }
    });
  }

  private void ShowEffect (IAPProduct product) {
    // Only coin packs get the coin flight and particle effect; the particles are hidden again
    // after three seconds.
    switch (product) {
      case IAPProduct.Coin1000:
      case IAPProduct.Coin2000:
      case IAPProduct.Coin8000: {
          var dialog = DialogManager.Instance;
          // Coins fly from the dialog's position to the coin counter's position.
          dialog.ShowCoinEffect (CoinEffect.MaxCountOfParticles, transform.position, coinCount.position);
          dialog.ShowRewardParticle ();
          Observable.Timer (TimeSpan.FromSeconds (3)).Subscribe (_ => {
            dialog.HideRewardParticle ();
          });
          break;
        }
    }
  }

  private void ShowMovieHint () {
    var dialog = DialogManager.Instance;
    var gameManager = fill.GameManager.Instance;
    // Gathers the three ad subscriptions so the close handler can drop them all together.
    var disposable = new CompositeDisposable ();
    bool isRewarded = false;

    // With no video loaded the user gets a no-stock dialog and no ad handlers are subscribed.
    if (!AdWrapper.HasRewardedVideo ()) {
      dialog.ShowInfoFailMovieRewardByNoStockDialog ();
      return;
    }

    ObservableMoPub.OnRewardedVideoShownAsObservable ().Subscribe (c => {
      // In the Game scene the begin event also records the stage level and number.
      if (SceneHelper.CurrentSceneName == "Game")
      fill.AnalyticsWrapper.LogAdEvent (fill.AnalyticsWrapper.AdEventName.ad_begin_reward_movie_hint, gameManager.PlayStageLevel, gameManager.PlayStageNumber);
      else
      fill.AnalyticsWrapper.LogAdEvent (fill.AnalyticsWrapper.AdEventName.ad_begin_reward_movie_hint);
    }).AddTo (disposable);

    // First takes a single reward, so one showing grants coins once, saves the item data and plays
    // the coin effect.
    ObservableMoPub.OnReceivedRewardAsObservable ().First ().Subscribe (c => {
      isRewarded = true;
      var itemInfo = ItemInfoObject.Instance;
      itemInfo.AddFreeCoinItem (ItemInfoObject.CoinCountForOneReward);
      itemInfo.Save ();
      dialog.ShowCoinEffect (CoinEffect.MaxCountOfParticles, transform.position, coinCount.position);
      dialog.ShowRewardParticle ();

      if (SceneHelper.CurrentSceneName == "Game")
      fill.AnalyticsWrapper.LogAdEvent (fill.AnalyticsWrapper.AdEventName.ad_watched_reward_movie_hint, gameManager.PlayStageLevel, gameManager.PlayStageNumber);
      else
      fill.AnalyticsWrapper.LogAdEvent (fill.AnalyticsWrapper.AdEventName.ad_watched_reward_movie_hint);
    }).AddTo (disposable);

    // On close the subscriptions are disposed, the skip dialog appears if no reward arrived, and
    // the next video is loaded.
    ObservableMoPub.OnRewardedVideoClosedAsObservable ().Subscribe (t => {
      disposable.Dispose ();
      if (!isRewarded) {
        dialog.ShowFailMovieRewardbySkipDialog ();
      }
      AdWrapper.LoadReward ();
    }).AddTo (disposable);

    // The handlers are subscribed before the video is shown, so events from this showing reach
    // them.
    AdWrapper.ShowReward ();
  }

  /// <summary>
  /// Computes the percent saved per unit compared with a base pack; a zero base number or zero base
  /// price makes the decimal division throw.
  /// </summary>
  public class DisCountCalculator {
    private readonly decimal unitPrice;

    public DisCountCalculator (decimal basePrice, decimal baseNumber) {
      this.unitPrice = basePrice / baseNumber;
    }

    public decimal CalcPercent (decimal price, decimal number) {
      var unitPrice = price / number;
      return (this.unitPrice - unitPrice) / this.unitPrice * 100;
    }

    public int CalcPercentAsInt (decimal price, decimal number) {
      // The cast truncates toward zero, so 9.9 becomes 9 and -2.5 becomes -2.
      return (int) CalcPercent (price, number);
    }
  }
}
