/*
 * Applies a completed Unity IAP purchase to the player's stored items. The purchased product
 * decides the grant: paid coins for the three coin packs, an ad-removal item that also turns ads
 * off through AdWrapper, or an unlock item for one stage mode. ItemInfoObject is then saved. The
 * method returns true when everything ran and false if any step threw. A product with no matching
 * case still saves and returns true.
 */
using fill;
using Belravio;
using UnityEngine.Purchasing;

/// <summary>
/// UnityIAPの処理の通知を受け取るクラス
/// </summary>
public class IAPCallback : UnityIAPCallback
{
    /// <summary>
    /// 購入処理時のコールバック
    /// </summary>
    /// <param name="product">プロダクト</param>
    /// <param name="e">PurchaseEventArgs</param>
    public bool OnPurchasedProcess(IAPProduct product, PurchaseEventArgs e)
    {
        try
        {
            ItemInfoObject itemInfoObject = ItemInfoObject.Instance;

            switch (product)
            {
                case IAPProduct.Coin1000:
                    // Paidコインを追加する
                    itemInfoObject.AddPaidCoinItem(1000);
                    break;
                case IAPProduct.Coin2000:
                    itemInfoObject.AddPaidCoinItem(2000);
                    break;
                case IAPProduct.Coin8000:
                    itemInfoObject.AddPaidCoinItem(8000);
                    break;
                case IAPProduct.RemoveAds:
                    // 広告削除を追加する
                    itemInfoObject.AddRemoveAdsItem();
                    AdWrapper.DisableAds();
                    break;
                case IAPProduct.UnLockExpert:
                    // 解放エリアを追加する
                    itemInfoObject.AddAreaUnlockItem(StageMode.Expert);
                    break;
                case IAPProduct.UnLockProfessional:
                    itemInfoObject.AddAreaUnlockItem(StageMode.Professional);
                    break;
                case IAPProduct.UnLockMaster:
                    itemInfoObject.AddAreaUnlockItem(StageMode.Master);
                    break;
            }

            itemInfoObject.Save();

            return true;
        }
        catch
        {
            // Any exception, whether from granting or from saving, is reported as false instead of
            // being propagated to the caller.
            return false;
        }
    }
}
