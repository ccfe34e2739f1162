/*
 * Flags hint stages: listed stage numbers in any level, plus level 1's extra bonus stage.
 */
using System.Linq;
using UnityEngine;
using fill;

public static class StageHelper
{
    public static bool IsHintStage(int level, int stage)
    {
        if (level == 1 && stage == GameConst.StageNumberOfLevel1ExtraBonusStage)
        {
            return true;
        }

        return GameConst.StageNumbersOfHintStages.Contains(stage);
    }
}
