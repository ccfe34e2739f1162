/*
 * Shop row for a purchasable item. Each text property stores its value and writes it to a matching
 * label, so assigning a property updates the display, while PurchaseItemId is only stored. Clicks
 * are exposed as a stream for the dialog to subscribe to.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCell : MonoBehaviour {
  [SerializeField]
  private Text priceText;
  [SerializeField]
  private Text discountText;
  [SerializeField]
  private Text hintNumberText;
  [SerializeField]
  private Button button;

  /// <summary>
  /// Serialized, so the ID can come from the inspector as well as through the property.
  /// </summary>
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
      // The product name goes to the label field named hintNumberText.
      hintNumberText.text = value;
    }
  }

  private string discountPercent;

  public string DiscountPercent {
    get {
      return discountPercent;
    }
    set {
      // Both the label and the backing field take the same string, so the getter returns what is
      // displayed.
      discountText.text = value;
      discountPercent = value;
    }
  }

  public IObservable<Unit> OnClickAsObservable () {
    return button.OnClickAsObservable ();
  }
}
