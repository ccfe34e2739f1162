/*
 * Deals reward bonus types from a shuffled bag of 10 Roulette and 10 TresureBox, reshuffling once
 * the bag is used up. Nothing is never dealt.
 */
using System.Collections.Generic;
using System.Linq;

public enum RewardBonusType
{
    Roulette,
    TresureBox,
    Nothing
}

public static class RewardBonusHelper
{
    public static readonly int ItemCount = 10;

    private static IEnumerable<RewardBonusType> typeEnumerable = Enumerable.Repeat(RewardBonusType.Roulette, ItemCount)
        .Concat(Enumerable.Repeat(RewardBonusType.TresureBox, ItemCount));

    private static IEnumerator<RewardBonusType> enumerator;
    
    static RewardBonusHelper()
    {
        Shuffle();
    }

    private static void Shuffle()
    {
        // Ordering by fresh random GUIDs gives a new random order for each pass through the bag.
        typeEnumerable = typeEnumerable.OrderBy(i => System.Guid.NewGuid());
        enumerator = typeEnumerable.GetEnumerator();
    }

    public static RewardBonusType RandomValue()
    {
        if (!enumerator.MoveNext())
        {
            Shuffle();
            enumerator.MoveNext();
        }
        
        return enumerator.Current;
    }
}
