/*
 * Runs a three-box reward sequence as a chain of states: boxes appear and shake on a repeating
 * two-second timer, the player picks one, and the opened box reveals a coin reward drawn from a
 * table using the stage clear count. The other two coins then show the two unpicked reward types,
 * after 1.6 seconds a large coin appears, and after another second the reward is added to item
 * data, saved, and a coin effect plays toward the icon. The effect's callback shows the button,
 * and clicking it destroys the object. Awake builds the box and coin lists before Start subscribes
 * and enters the first state.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Belravio.Audio;

public class TreasureBoxController : MonoBehaviour {

    /// <summary>
    /// The index returned by the reward table is used directly into this list, so it must be 0, 1
    /// or 2.
    /// </summary>
    readonly static List<RewardType> rewardTypes = new List<RewardType>{ RewardType.Coin10, RewardType.Coin50, RewardType.Coin100};

    public enum RewardType {
        Coin10,
        Coin50,
        Coin100
    }

    [SerializeField]
    RewardTable tresureBoxRewardTable;

    [SerializeField]
    RectTransform coinIcon;

    [SerializeField]
    GameObject pleaseSelectText;

    [SerializeField]
    GameObject congradText;

    [SerializeField]
    Box leftBox;

    [SerializeField]
    Box centerBox;

    [SerializeField]
    Box rightBox;

    [SerializeField]
    CompositCoinImage leftCoin;

    [SerializeField]
    CompositCoinImage centerCoin;

    [SerializeField]
    CompositCoinImage rightCoin;

    [SerializeField]
    LargeCoinImage bigCoin;

    [SerializeField]
    Button button;

    /// <summary>
    /// Left, center, right order; the unpicked coins receive the unpicked rewards in this order.
    /// </summary>
    List<Box> boxes;
    List<CompositCoinImage> coins;

    CompositCoinImage selectedCoin;
    Box selectedBox;
    RewardType selectedRewardType;

    /// <summary>
    /// Handle to the repeating shake timer; disposed as soon as any box is selected.
    /// </summary>
    System.IDisposable repeatDisposable;

    void Awake() {
        boxes = new List<Box>() {
            leftBox,
            centerBox,
            rightBox
        };
        coins = new List<CompositCoinImage>() {
            leftCoin,
            centerCoin,
            rightCoin
        };
    }

    void Start() {
        // Each handler stops the shakes, records the chosen box and coin, then animates that box
        // with ShowSelectResultState as its callback.
        leftBox.OnSelectAsObservable().Subscribe(_ => {
            StopBoxAnimation();
            selectedBox = leftBox;
            selectedCoin = leftCoin;
            leftBox.Animate(ShowSelectResultState);
        });

        centerBox.OnSelectAsObservable().Subscribe(_ => {
            StopBoxAnimation();
            selectedBox = centerBox;
            selectedCoin = centerCoin;
            centerBox.Animate(ShowSelectResultState);
        });

        rightBox.OnSelectAsObservable().Subscribe(_ => {
            StopBoxAnimation();
            selectedBox = rightBox;
            selectedCoin = rightCoin;
            rightBox.Animate(ShowSelectResultState);
        });

        button.OnClickAsObservable().Subscribe(_ => {
            Hide();
        });

        WaitSelectState();
    }

    // パターン選択状態
    void WaitSelectState() {
        pleaseSelectText.SetActive(true);
        congradText.SetActive(false);

        EachCoin(coin => {
            coin.SetActive(false);
        });

        float delayTime = 0.4f;
        float delayInterval = 0.1f;
        // Entry animations are staggered by 0.1 seconds: 0.4, 0.5 and 0.6 seconds for left, center
        // and right, each playing the show sound.
        EachBox(box => {
            box
            .SetOpen(false)
            .SetVisible(true)
            .Animate(
                delayTime,
                () => {
                    Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_show_box);
                });
            delayTime = delayTime + delayInterval;
        });

        // The repeat loop below shares delayTime and resets it on each tick, so every round of
        // shakes is staggered at 0.0s, 0.2s and 0.4s.
        delayTime = 0.0f;
        delayInterval = 0.2f;

        // Added to this component so the timer also ends when the object is destroyed.
        repeatDisposable = Observable.Interval(System.TimeSpan.FromSeconds(2)).Subscribe(_ => {
            delayTime = 0.0f;
            EachBox(box => {
                box.Animate(delayTime);
                delayTime = delayTime + delayInterval;
            });
        }).AddTo(this);

        bigCoin.SetActive(false);
        button.SetActive(false);
    }

    // 宝箱選択の結果の表示
    void ShowSelectResultState() {
        int clearCount = StageClearInfo.Instance.ClearCount();
        // Example: an index of 2 selects Coin100.
        int rewardIndex = tresureBoxRewardTable.RandomValue(clearCount);
        selectedRewardType = rewardTypes[rewardIndex];

        pleaseSelectText.SetActive(false);
        congradText.SetActive(true);

        EachBox(box => {
            // Only the chosen box stays active and opened; the other two are hidden.
            box
            .SetOpen(box == selectedBox)
            .SetActive(box == selectedBox);
        });

        Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_open_box);

        selectedCoin.SetCoinType(selectedRewardType);
        selectedCoin.SetResult(true);
        selectedCoin.PrepareFadeIn();
        selectedCoin.SetActive(true);
        selectedCoin.FadeIn(0.8f);

        // 残り2つのアイテム決定
        List<RewardType> remainRewards = rewardTypes.Where(type => type != selectedRewardType).ToList();
        // Removing the chosen type leaves two rewards in list order; picking Coin50 with the
        // center box gives Coin10 to the left coin and Coin100 to the right coin.
        List<CompositCoinImage> remainCoins = coins.Where(coin => coin != selectedCoin).ToList();
        for(int i = 0; i < remainCoins.Count; ++i) {
            remainCoins[i].SetCoinType(remainRewards[i]);
            remainCoins[i].SetResult(false);
        }

        ShowOtherReusltState();
    }

    // 残り2つの表示
    void ShowOtherReusltState() {
        foreach(var coin in coins.Where(coin => coin != selectedCoin)) {
            coin.PrepareFadeIn();
            coin.SetActive(true);
            coin.FadeIn(0.8f);
        }

        Observable.Timer(System.TimeSpan.FromSeconds(1.6f)).Subscribe(_ => {
            ShowBigCoinState();
        });
    }

    // 大きいコインの表示
    void ShowBigCoinState() {
        EachBox(box => {
            box.SetActive(false);
        });

        EachCoin(coin => {
            coin.SetActive(false);
        });

        bigCoin
            .SetCoinType(selectedRewardType)
            .PrepareFadeIn()
            .SetVisible(true)
            .FadeIn(0.6f);

        Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(_ => {
            ShowCoinEffectState();
        });
    }

    // コインの演出
    void ShowCoinEffectState() {
        var itemInfo = ItemInfoObject.Instance;
        // The reward is granted and saved before the effect starts, not after it finishes.
        itemInfo.AddFreeCoinItem(selectedRewardType.ToRewardValue());
        itemInfo.Save();

        var manager = DialogManager.Instance;
        manager.ShowRewardParticle();
        // The effect travels from the big coin's position to the coin icon; its last argument is
        // the callback that shows the button.
        manager.ShowCoinEffect(
            selectedRewardType.ToRewardValue(),
            bigCoin.transform.position,
            coinIcon.position,
            ShowButtonState);
    }

    // ボタンの表示
    void ShowButtonState() {
        button.SetActive(true);
    }

    void EachBox(System.Action<Box> action) {
        boxes.ForEach(action);
    }

    void EachCoin(System.Action<CompositCoinImage> action) {
        coins.ForEach(action);
    }

    void StopBoxAnimation() {
        // Relies on WaitSelectState having run first so the handle is set.
        repeatDisposable.Dispose();
        EachBox(box => {
            box.StopAnimation();
        });
    }

    void Hide() {
        var manager = DialogManager.Instance;
        manager.HideRewardParticle();
        Destroy(this.gameObject);
    }
}
