/*
 * Asset that yields weighted reward choices, with weights moving from a minimum table toward a
 * maximum table as the player's total clear count grows. GetTableByClearCount builds the weights,
 * and RandomValue picks an index from them.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class RewardTable : ScriptableObject
{
    [SerializeField]
    public List<int> rewardMinValueTable = new List<int>();
    [SerializeField]
    public List<int> rewardMaxValueTable = new List<int>();

    public int RandomValue(int clearCountOfAll)
    {
        List<float> table = GetTableByClearCount(clearCountOfAll);

        List<int> list = new List<int>();
        for (int i = 0; i < table.Count; i++)
        {
            // Index i is added as many times as its weight, so zero-weight entries never appear,
            // and list.Random() chooses among the copies.
            for (int j = 0; j < table[i]; j++)
            {
                list.Add(i);
            }
        }
        return list.Random();
    }

    public List<float> GetTableByClearCount(int clearCountOfAll)
    {
        int tableSize = rewardMinValueTable.Count;

        // Mathf.Lerp clamps t to [0,1], so the weights reach the max table at 2000 clears and stay
        // there. Example: min 10, max 30, 1000 clears → ratio 0.5 → weight 20. The max table must
        // be at least as long as the min table, whose length sets the table size.
        float ratio = clearCountOfAll / 2000f;

        List<float> table = new List<float>();
        for (int i = 0; i < tableSize; i++)
        {
            float value = Mathf.Lerp(rewardMinValueTable[i], rewardMaxValueTable[i], ratio);
            table.Add((int)value);
        }

        return table;
    }

}
