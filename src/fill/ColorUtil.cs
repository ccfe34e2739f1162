/*
 * Builds colors from 0–255 channels, fades a color to 0.4 alpha, and picks a random color from a
 * fixed twenty-entry table.
 */
using System;
using UnityEngine;

namespace fill
{
    public static class ColorUtil
    {
        public static Color rgb(int r, int g, int b)
        {
            // Divides by 255f, so for example 175 becomes about 0.686; the three-argument Color
            // constructor leaves alpha at 1.
            return new Color(r / 255f, g / 255f, b / 255f);
        }

        public static Color hint(this Color origColor)
        {
            return new Color(origColor.r, origColor.g, origColor.b, 0.4f);
        }
        
        /// <summary>
        /// Seeded once from Environment.TickCount and shared by every GetRandomColor call.
        /// </summary>
        static readonly System.Random random = new System.Random(System.Environment.TickCount);

        static readonly Color[] PanelColors = new []
        {
            rgb(038, 175, 085),
            rgb(038, 175, 119),
            rgb(038, 173, 175),
            rgb(038, 141, 175),
            rgb(038, 112, 175),
            rgb(038, 080, 175),
            rgb(083, 038, 175),
            rgb(138, 038, 175),
            rgb(175, 038, 144),
            rgb(175, 038, 090),
            rgb(175, 038, 038),
            rgb(175, 080, 038),
            rgb(175, 106, 038),
            rgb(175, 160, 038),
            rgb(085, 075, 005),
            rgb(255, 126, 000),
            rgb(223, 027, 110),
            rgb(029, 228, 099),
            rgb(025, 158, 202),
            rgb(000, 000, 000),
        };
        public static Color GetRandomColor()
        {
            // Next(20) returns 0 to 19, so every entry can be picked and none is out of range.
            int colorIndex = random.Next(PanelColors.Length);
            return PanelColors[colorIndex];
        }
    }
}
