/*
 * Runs a reward roulette. A rank comes from a forced value or from a table keyed on the stage
 * clear count, and the matching entry of a fixed eight-reward list gives the slot the wheel stops
 * on. When the wheel stops, the coins or hints are added and saved, an effect flies to the
 * matching icon, and retry and exit reappear. Retry runs another spin only after a rewarded video
 * reports a reward; exit clears the reward particle and destroys the controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using fill;
using Belravio;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ルーレットの制御を行う。
/// </summary>
public class RouletteController : MonoBehaviour {
    public enum Type {
        Reward,
        DailyBonus,
    }

    /// <summary>
    /// Rank 5 maps to the Order 0 entry, which is 250 coins.
    /// </summary>
    public static readonly int FirstPlayResultRank = 5;
    /// <summary>
    /// Ranks 0 to 7 each appear once, so any rank in that range finds exactly one reward. Order
    /// equals the entry's index and is the slot passed to the wheel.
    /// </summary>
    static readonly IList<RewardElement> rewardList = new[] {
        new RewardElement {
            Order = 0,
            Category = RewardCategory.Coin,
            Count = 250,
            Rank = 5,
        },
        new RewardElement {
            Order = 1,
            Category = RewardCategory.Coin,
            Count = 50,
            Rank = 1,
        },
        new RewardElement {
            Order = 2,
            Category = RewardCategory.Hint,
            Count = 1,
            Rank = 7,
        },
        new RewardElement {
            Order = 3,
            Category = RewardCategory.Coin,
            Count = 100,
            Rank = 3,
        },
        new RewardElement {
            Order = 4,
            Category = RewardCategory.Coin,
            Count = 150,
            Rank = 4,
        },
        new RewardElement {
            Order = 5,
            Category = RewardCategory.Coin,
            Count = 30,
            Rank = 0,
        },
        new RewardElement {
            Order = 6,
            Category = RewardCategory.Hint,
            Count = 1,
            Rank = 6,
        },
        new RewardElement {
            Order = 7,
            Category = RewardCategory.Coin,
            Count = 70,
            Rank = 2,
        },
    };

    private enum RewardCategory {
        Coin,
        Hint,
    }

    /// <summary>
    /// Order picks the wheel slot, and Rank is matched against the drawn result.
    /// </summary>
    private class RewardElement {
        public RewardCategory Category;
        public int Count;
        public int Order;
        public int Rank;

        public override string ToString()
        {
            return string.Format("Category: {0}, Count: {1}", Category, Count);
        }
    }

    [SerializeField]
    Text dailyBonusTitle;
    [SerializeField]
    Text[] routetteTexts;
    [SerializeField]
    RewardTable rouletteRewardTable;
    [SerializeField]
    Transform hintIcon;
    [SerializeField]
    Transform coinIcon;
    [SerializeField]
    Roulette roulette;
    [SerializeField]
    Button retryButton;
    [SerializeField]
    Button exitButton;
    [SerializeField]
    RectTransform content;

    /// <summary>
    /// Kept so that the stop callback and the effect methods read the reward of the latest spin.
    /// </summary>
    RewardElement selectedReward;

    /// <summary>
    /// Holds the rewarded-video subscriptions of one retry; it is cleared on the next retry and
    /// when the video closes.
    /// </summary>
    private readonly CompositeDisposable rewardDisposable = new CompositeDisposable();

    void Start() {
        // Label i shows reward i, whose Order is i, so labels follow slot order; there must be no
        // more labels than the eight rewards.
        for (var i = 0; i < routetteTexts.Length; i++) {
            routetteTexts[i].text = rewardList[i].Count.ToString();
        }

        retryButton.OnClickAsObservable()
            .Subscribe(_ => OnRetryClick());

        exitButton.OnClickAsObservable()
            .Subscribe(_ => Hide());
    }

    /// <summary>
    /// The daily-bonus variant shows a title and lowers the content by 20 units to make room for
    /// it.
    /// </summary>
    public RouletteController SetType(Type type) {
        switch (type) {
            case Type.Reward:
                content.SetAnchoredPosY(0f);
                dailyBonusTitle.SetActive(false);
                break;
            case Type.DailyBonus:
                dailyBonusTitle.SetActive(true);
                content.SetAnchoredPosY(-20f);
                break;
        }

        return this;
    }

    /// <summary>
    /// First throws if no reward has the drawn rank, for example a forced rank outside 0 to 7.
    /// Retry and exit stay hidden until the effect completes.
    /// </summary>
    public void PlayRoulette(int? forceRank = null) {
        roulette.ResetAngle();
        retryButton.SetActive(false);
        exitButton.SetActive(false);

        var clearCount = StageClearInfo.Instance.ClearCount();
        var resultRank = forceRank.HasValue ? forceRank.Value : rouletteRewardTable.RandomValue(clearCount);
        selectedReward = rewardList.First(reward => reward.Rank == resultRank);
        var order = selectedReward.Order;
        roulette.Play(order, () => {
            var itemInfo = ItemInfoObject.Instance;
            switch (selectedReward.Category) {
                case RewardCategory.Coin:
                    itemInfo.AddFreeCoinItem(selectedReward.Count);
                    CoinAnimationState();
                    break;
                case RewardCategory.Hint:
                    itemInfo.AddHintItem(selectedReward.Count);
                    HintAnimationState();
                    break;
            }
            // Saved right after the item is added, while the fly effect is still playing.
            itemInfo.Save();
        });

        
    }

    /// <summary>
    /// Clearing first drops handlers left over from an earlier retry, so one reward cannot start
    /// two spins.
    /// </summary>
    private void OnRetryClick() {
        if (rewardDisposable != null) {
            rewardDisposable.Clear();
        }

        var alchemyDialog = DialogManager.Instance;
        alchemyDialog.HideRewardParticle();
        if (!AdWrapper.HasRewardedVideo()) {
            alchemyDialog.ShowInfoFailMovieRewardByNoStockDialog();
            return;
        }

        // Set by the reward event and checked on close, so closing the video without a reward
        // shows the skip message.
        var isRewarded = false;

        // First takes only one reward event before starting the spin.
        ObservableMoPub.OnReceivedRewardAsObservable()
            .First()
            .Subscribe(tuple => {
                isRewarded = true;

                PlayRoulette();
            })
            .AddTo(rewardDisposable);

        ObservableMoPub.OnRewardedVideoClosedAsObservable()
            .Subscribe(_ => {
                // Closing ends this retry's subscriptions and loads the next video.
                rewardDisposable.Clear();
                if (!isRewarded) {
                    alchemyDialog.ShowFailMovieRewardbySkipDialog();
                }

                AdWrapper.LoadReward();
            })
            .AddTo(rewardDisposable);

        ObservableMoPub.OnRewardedVideoShownAsObservable()
            .Subscribe(channel => {
                AnalyticsWrapper.LogAdEvent(
                    AnalyticsWrapper.AdEventName.ad_begin_reward_movie_hint);
            })
            .AddTo(rewardDisposable);

        AdWrapper.ShowReward();
    }

    private void Hide() {
        DialogManager.Instance.HideRewardParticle();
        Destroy(gameObject);
    }

    private void CoinAnimationState() {
        var dialogManager = DialogManager.Instance;
        Vector3 start = roulette.transform.position;
        Vector3 end = coinIcon.transform.position;
        dialogManager.ShowCoinEffect(selectedReward.Count, start, end, CompleteEffectState);
        dialogManager.ShowRewardParticle();
    }

    private void HintAnimationState() {
        var dialogManager = DialogManager.Instance;
        Vector3 start = roulette.transform.position;
        Vector3 end = hintIcon.transform.position;
        dialogManager.ShowHintEffect(selectedReward.Count, start, end, CompleteEffectState);
        dialogManager.ShowRewardParticle();
    }

    /// <summary>
    /// Reached only from the effect callbacks, so the buttons come back once the reward animation
    /// ends.
    /// </summary>
    private void CompleteEffectState() {
        retryButton.SetActive(true);
        exitButton.SetActive(true);
    }
}
