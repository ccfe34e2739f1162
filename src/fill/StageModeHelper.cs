/*
 * Maps one running level number to a stage mode plus a level from 1 to 5 within that mode, and
 * back again, using one table built once in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace fill
{
    public static class StageModeHelper
    {
        public class LevelTableElement
        {
            public StageMode Mode;
            public int NewLevel;
            public int LegacyLevel;
        }


        private static readonly List<LevelTableElement> levelConvertTable;
        static StageModeHelper()
        {
            levelConvertTable= new List<LevelTableElement>();
            // Modes are numbered in this order with five levels each, so new level 7 is Expert
            // level 2 and new level 20 is Master level 5.
            var modes = new StageMode[] { StageMode.Beginner, StageMode.Expert, StageMode.Professional, StageMode.Master };
            var level = 1;
            foreach (var mode in modes)
            {
                for (var i = 1; i <= 5; i++)
                {
                    levelConvertTable.Add(new LevelTableElement() { Mode = mode, NewLevel = level, LegacyLevel = i});
                    level++;
                }
            }
        }

        /// <summary>
        /// Returns null for any level outside 1 to 20.
        /// </summary>
        public static Tuple<StageMode, int> ConvertToLegacyLevel(int level)
        {
            return levelConvertTable.Where(e => e.NewLevel == level)
                .Select(e => new Tuple<StageMode, int>(e.Mode, e.LegacyLevel))
                .FirstOrDefault();
        }

        public static int ConvertToNewLevel(StageMode stageMode, int level)
        {
            // First throws when nothing matches, for example a legacy level outside 1 to 5.
            var levelTableElement = levelConvertTable.First(e => e.Mode == stageMode && e.LegacyLevel == level);
            return levelTableElement.NewLevel;
        }
    }
}
