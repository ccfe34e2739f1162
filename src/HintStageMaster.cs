/*
 * Asset that lists, for each stage mode and level, the stage numbers that offer a hint. The
 * indexer maps a StageMode to its level list and returns null for any other mode; IsHintStage uses
 * it to look up one stage.
 */
using System;
using System.Collections.Generic;
using fill;
using UnityEngine;

public class HintStageMaster : ScriptableObject
{
    [Serializable]
    public class Level
    {
        public List<int> hintStageList;
    }

    public List<Level> Beginner;
    public List<Level> Expert;
    public List<Level> Professional;
    public List<Level> Master;

    public List<Level> this[StageMode mode]
    {
        get
        {
            switch (mode)
            {
                case StageMode.Beginner:
                    return Beginner;

                case StageMode.Expert:
                    return Expert;

                case StageMode.Professional:
                    return Professional;

                case StageMode.Master:
                    return Master;

                default:
                    return null;
            }
        }
    }

    public bool IsHintStage(StageMode playStageMode, int playStageLevel, int playStageNumber)
    {
        var stage = this[playStageMode];

        // Levels are 1-based, so level 1 reads index 0. An out-of-range level throws, as does a
        // mode the indexer maps to null.
        var level = stage[playStageLevel - 1];

        return level.hintStageList.Contains(playStageNumber);
    }
}
