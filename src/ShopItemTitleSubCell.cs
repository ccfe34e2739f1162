/*
 * Titled shop row that shows a price and a product name and reports clicks two ways: as the raw
 * button click stream, and as an OnClick event carrying PurchaseItemId.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemTitleSubCell : MonoBehaviour {
  [SerializeField]
  private Text priceText;
  [SerializeField]
  private Text title;
  [SerializeField]
  private Text subTitle;
  [SerializeField]
  private Button button;

  /// <summary>
  /// Raised with the current PurchaseItemId; the Where check skips clicks while no handler is
  /// attached.
  /// </summary>
  public event Action<string> OnClick;

  [SerializeField]
  private string purchaseItemId;

  public string PurchaseItemId {
    get {
      return purchaseItemId;
    }
    set {
      purchaseItemId = value;
    }
  }

  private string localizedPrice;

  public string LocalizedPrice {
    get {
      return localizedPrice;
    }
    set {
      localizedPrice = value;
      priceText.text = value;
    }
  }

  private string localProductName;

  public string LocalProductName {
    get {
      return localProductName;
    }
    set {
      localProductName = value;
      title.text = value;
    }
  }

  /// <summary>
  /// The OnClick forwarding exists only once Start has run, so earlier clicks do not raise the
  /// event.
  /// </summary>
  private void Start () {
    button.OnClickAsObservable ()
      .Where (_ => OnClick != null)
      .Subscribe (_ => {
        OnClick (PurchaseItemId);
      });
  }

  public IObservable<Unit> OnClickAsObservable () {
    return button.OnClickAsObservable ();
  }

}
