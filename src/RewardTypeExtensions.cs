/*
 * Maps treasure box reward types to coin amounts through one shared static table.
 */
using System.Collections.Generic;

public static class RewardTypeExtensions
{
    public static Dictionary<TreasureBoxController.RewardType, int> rewardMap = new Dictionary<TreasureBoxController.RewardType, int>()
    {
        {TreasureBoxController.RewardType.Coin10, 10},
        {TreasureBoxController.RewardType.Coin50, 50},
        {TreasureBoxController.RewardType.Coin100, 100},
    };



    public static int ToRewardValue(this TreasureBoxController.RewardType rewardType)
    {
        // A type missing from rewardMap makes the indexer throw KeyNotFoundException; Coin50
        // returns 50.
        return rewardMap[rewardType];
    }
}
