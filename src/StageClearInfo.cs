using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Which stages of which levels are cleared, saved encrypted as a Memento like ItemInfoObject.
/// Levels and stages count from 1; a level has 100 stages.
/// </summary>
public class StageClearInfo
{
    [Serializable]
    public class Memento
    {
        /// <summary>
        /// One entry per cleared stage: level * 1000 + stage.
        /// </summary>
        public List<int> ClearedStages;
    }

    static StageClearInfo instance;
    private static readonly string SaveKey = "StageClearInfo.Singleton";

    readonly HashSet<int> clearedStages = new HashSet<int>();

    public static StageClearInfo Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new StageClearInfo();
                try
                {
                    var memento = PlayerPrefsSerializer.GetEncryptData<Memento>(SaveKey);
                    if (null != memento && null != memento.ClearedStages)
                    {
                        instance.clearedStages.UnionWith(memento.ClearedStages);
                    }
                }
                catch (Exception)
                {
                }
            }

            return instance;
        }
    }

    public bool Save()
    {
        var memento = new Memento { ClearedStages = clearedStages.OrderBy(s => s).ToList() };
        return PlayerPrefsSerializer.SetEncryptData(SaveKey, memento);
    }

    static int ToKey(int level, int stage)
    {
        return level * 1000 + stage;
    }

    IEnumerable<int> StagesOfLevel(int level)
    {
        return clearedStages.Where(s => s / 1000 == level).Select(s => s % 1000);
    }

    public bool IsStageCleared(int level, int stage)
    {
        return clearedStages.Contains(ToKey(level, stage));
    }

    public void ClearStage(int level, int stage)
    {
        clearedStages.Add(ToKey(level, stage));
    }

    public int ClearCount()
    {
        return clearedStages.Count;
    }

    public int ClearCountOfLevel(int level)
    {
        return StagesOfLevel(level).Count();
    }

    /// <summary>
    /// The highest cleared stage number of the level, 0 when none is cleared.
    /// </summary>
    public int MaxClearStageOfLevel(int level)
    {
        return StagesOfLevel(level).DefaultIfEmpty(0).Max();
    }

    /// <summary>
    /// The highest level with a cleared stage, 1 when nothing is cleared yet.
    /// </summary>
    public int MaxClearLevel()
    {
        return clearedStages.Select(s => s / 1000).DefaultIfEmpty(1).Max();
    }

    public bool AnyStageClear(int level)
    {
        return StagesOfLevel(level).Any();
    }

    /// <summary>
    /// Level 1 is always open; any other opens once stage 100 of the level before is cleared.
    /// </summary>
    public bool IsLevelUnlock(int level)
    {
        return level == 1 || IsStageCleared(level - 1, 100);
    }
}
