/*
 * Holds the player's inventory in a single shared object: hint items, free and paid coins, the
 * remove-ads flag and the set of unlocked stage modes. Changes go through methods and private
 * setters that raise events carrying before and after values. State is persisted as an encrypted
 * Memento through PlayerPrefsSerializer. Instance loads it on first access, and Save writes it
 * back and returns whether writing succeeded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using fill;
using UniRx;
using UnityEngine;

[Serializable]
public class ItemInfoObject
{
    /// <summary>
    /// Plain serializable snapshot of the inventory for the encrypted save. Save copies fields into
    /// it, and Instance copies them back out.
    /// </summary>
    [Serializable]
    public class Memento
    {
        public int HintItemCount;
        public int FreeCoinCount;
        public int PaindCoinCount;
        public bool HasRemoveAdsItem;
        public List<StageMode> areaUnlockItemSet;
    }

    /// <summary>
    /// This field has no initializer, so it is 0 and new players start with no hint items.
    /// </summary>
    public static readonly int DefaultHintCount;
    public static readonly int DefaultFreeCoinCount = 0;

    static ItemInfoObject instance;
    private static readonly string SaveKey = "ItemInfoObject.Singleton";

    int hintItemCount;
    int freeCoinCount;
    int paidCoinCount;
    bool hasRemoveAdsItem;
    List<StageMode> areaUnlockItemSet = new List<StageMode>();

    /// <summary>
    /// The events start empty on every newly built or loaded object. Applying NonSerialized to the
    /// backing fields keeps handlers out of serialization.
    /// </summary>
    [field: NonSerialized] public event Action<IntPair> OnHintCountChange;
    [field: NonSerialized] public event Action<IntPair> OnCoinCountChange;
    [field: NonSerialized] public event Action<bool> OnRemoveAdsChange;
    [field: NonSerialized] public event Action<StageMode> OnAreaUnlockItemChange;

    private ItemInfoObject()
    {
        freeCoinCount = DefaultFreeCoinCount;
        // This assignment goes through the property setter, but no handlers are attached yet, so
        // no event fires.
        HintItemCount = DefaultHintCount;
    }

    public int HintItemCount
    {
        get { return hintItemCount; }
        private set
        {
            int before = hintItemCount;

            // Negative results clamp to 0 without raising OnHintCountChange. Example: count 0,
            // ConsumeHintItem assigns −1 → 0 is stored and no event fires. Any non-negative value
            // raises the event, even if it is unchanged.
            if (value < 0)
            {
                hintItemCount = 0;
            }
            else
            {
                hintItemCount = value;

                if (null != OnHintCountChange)
                {
                    OnHintCountChange.Invoke(new IntPair(before, hintItemCount));
                }
            }
        }
    }

    public bool HasHintItemCount
    {
        get
        {
            return HintItemCount > 0;
        }
    }


    /// <summary>
    /// 無料で取得できるコイン数
    /// </summary>
    public int FreeCoinCount
    {
        get
        {
            return freeCoinCount;
        }
    }

    /// <summary>
    /// 有料で購入して取得できるコイン数
    /// </summary>
    public int PaidCoinCount
    {
        get
        {
            return paidCoinCount;
        }
    }

    /// <summary>
    /// 所持しているコイン数
    /// </summary>
    public int CoinItemCount
    {
        get
        {
            // This is the spendable total. The hint price check and the coin change events use
            // this sum rather than either part.
            return FreeCoinCount + PaidCoinCount;
        }
    }

    /// <summary>
    /// 広告削除アイテムを持っているか
    /// </summary>
    public bool HasRemoveAdsItem
    {
        get
        {
            return hasRemoveAdsItem;
        }
        private set
        {
            if (null != OnRemoveAdsChange)
            {
                OnRemoveAdsChange(value);
            }

            hasRemoveAdsItem = value;
        }
    }


    public static ItemInfoObject Instance
    {
        get
        {
            if (null == instance)
            {
                try
                {
                    // Any exception from decryption or parsing is swallowed, and the finally block
                    // falls back to a fresh default object, so Instance never returns null.
                    Memento memento = PlayerPrefsSerializer.GetEncryptData<Memento>(SaveKey);

                    if (null != memento)
                    {
                        // The object initializer runs after the constructor, so loaded values
                        // overwrite the defaults. HintItemCount passes through its setter and is
                        // clamped at 0.
                        instance = new ItemInfoObject
                        {
                            areaUnlockItemSet = memento.areaUnlockItemSet,
                            HintItemCount = memento.HintItemCount,
                            HasRemoveAdsItem = memento.HasRemoveAdsItem,
                            freeCoinCount = memento.FreeCoinCount,
                        };
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (null == instance)
                    {
                        instance = new ItemInfoObject();
                    }
                }
            }

            return instance;
        }
    }

    [Conditional("DEVELOPMENT_BUILD")]
    [Conditional("UNITY_EDITOR")]
    public void ClearInstance()
    {
        // The next access to Instance reloads from PlayerPrefs. Calls are compiled out unless
        // DEVELOPMENT_BUILD or UNITY_EDITOR is defined.
        instance = null;
    }

    /// <summary>
    /// シリアライズして永続化する
    /// </summary>
    /// <returns>true: 永続化に成功、false: 永続化に失敗</returns>
    public bool Save()
    {
        Memento memento = new Memento
        {
            HasRemoveAdsItem = HasRemoveAdsItem,
            HintItemCount = HintItemCount,
            areaUnlockItemSet = areaUnlockItemSet,
            FreeCoinCount = CoinItemCount,
            PaindCoinCount = paidCoinCount
        };

        Exception exception = null;
        try
        {
            PlayerPrefsSerializer.SetEncryptData(SaveKey, memento);
        }
        catch (Exception e)
        {
            // The exception is logged and turned into a false result rather than rethrown.
            UnityEngine.Debug.LogException(e);
            exception = e;
        }

        return null == exception;
    }

    /// <summary>
    /// 与えられた数のヒントアイテムを所持数に加算する
    /// </summary>
    /// <param name="count"></param>
    public void AddHintItem(int count)
    {
        // The setter raises OnHintCountChange for a non-negative result.
        HintItemCount = HintItemCount + count;
    }

    /// <summary>
    /// ヒントアイテムを１つ消費する
    /// </summary>
    public void ConsumeHintItem()
    {
        // Going below zero is clamped to 0 by the setter, which raises OnHintCountChange otherwise.
        HintItemCount--;
    }

    public static readonly int CoinCountForOneHint = 200;
    public static readonly int CoinCountForOneReward = 100;
    public static readonly int CoinCountForBonusStage = 50;
    public static readonly int CoinCountForExtraBonusStage = 200;

    public bool ExistCoinItemForHint()
    {
        return CoinItemCount >= CoinCountForOneHint;
    }

    public void ConsumeCoinItemForHint()
    {
        // Before and after are both combined totals, so a listener sees, for example, 450 → 250
        // for a 200-coin hint.
        int before = CoinItemCount;

        ConsumeCoinItem(CoinCountForOneHint);

        if (null != OnCoinCountChange)
        {
            OnCoinCountChange.Invoke(new IntPair(before, CoinItemCount));
        }
    }

    public void AddPaidCoinItem(int count)
    {
        int before = CoinItemCount;

        paidCoinCount += count;

        if (null != OnCoinCountChange)
        {
            OnCoinCountChange.Invoke(new IntPair(before, CoinItemCount));
        }
    }

    public void AddFreeCoinItem(int count)
    {
        int before = CoinItemCount;

        freeCoinCount += count;

        if (null != OnCoinCountChange)
        {
            OnCoinCountChange(new IntPair(before, CoinItemCount));
        }
    }

    void ConsumeCoinItem(int consumeCount)
    {
        // Paid coins are spent first and free coins cover the rest. Example: paid 150, free 300,
        // cost 200 → free becomes 300 − 50 = 250 and paid becomes 0. When the cost equals paid
        // exactly, the else branch subtracts 0 from free and zeroes paid. The balance is not
        // checked here; ExistCoinItemForHint compares the total against the hint price.
        if (consumeCount < paidCoinCount)
        {
            paidCoinCount -= consumeCount;
        }
        else
        {
            freeCoinCount = freeCoinCount - (consumeCount - paidCoinCount);

            paidCoinCount = 0;
        }
    }

    public bool HasUnlockItem(int level)
    {
        // Only the StageMode part of the converted level is used, so the unlock applies per mode,
        // not per level.
        Tuple<StageMode, int> tuple = StageModeHelper.ConvertToLegacyLevel(level);
        StageMode mode = tuple.Item1;

        return HasAreaUnlockItem(mode);
    }

    public void AddAreaUnlockItem(StageMode mode)
    {
        // Each mode is added once, and the event fires only when the mode is new.
        if (!areaUnlockItemSet.Contains(mode))
        {
            areaUnlockItemSet.Add(mode);

            if (null != OnAreaUnlockItemChange)
            {
                OnAreaUnlockItemChange.Invoke(mode);
            }
        }
    }

    public bool HasAreaUnlockItem(StageMode mode)
    {
        return areaUnlockItemSet.Contains(mode);
    }

    public IObservable<StageMode> OnAreaUnlockItemChangeAsObservable()
    {
        // Subscribing adds the handler to OnAreaUnlockItemChange, and disposing the subscription
        // removes it.
        return Observable.FromEvent<StageMode>(
                                               h => OnAreaUnlockItemChange += h,
                                               h => OnAreaUnlockItemChange -= h);
    }

    public void AddRemoveAdsItem()
    {
        HasRemoveAdsItem = true;
    }

    public override string ToString()
    {
        return $"HintItemCount: {hintItemCount}, FreeCoinCount: {freeCoinCount}, PaidCoinCount: {paidCoinCount}, HasRemoveAdsItem: {hasRemoveAdsItem}";
    }

    /// <summary>
    /// Before/after pair carried by the hint and coin change events.
    /// </summary>
    public struct IntPair
    {
        int before;
        int after;

        public IntPair(int before, int after)
        {
            this.before = before;
            this.after = after;
        }

        public int Before
        {
            get { return before; }
            set { before = value; }
        }

        public int After
        {
            get { return after; }
            set { after = value; }
        }

        public override string ToString()
        {
            return $"Before: {Before}, After: {After}";
        }
    }
}
