/*
 * Maps a 1-based level number to one of twenty fixed opaque colors held in a static table.
 */
using UnityEngine;

public static class ColorPalette
{
    static readonly Color[] LevelSelectColors = new Color[]
    {
        new Color32(038, 175, 085, 255),
        new Color32(038, 175, 119, 255),
        new Color32(038, 173, 175, 255),
        new Color32(038, 141, 175, 255),
        new Color32(038, 112, 175, 255),
        new Color32(038, 080, 175, 255),
        new Color32(083, 038, 175, 255),
        new Color32(138, 038, 175, 255),
        new Color32(175, 038, 144, 255),
        new Color32(175, 038, 090, 255),
        new Color32(175, 038, 038, 255),
        new Color32(175, 080, 038, 255),
        new Color32(175, 106, 038, 255),
        new Color32(175, 160, 038, 255),
        new Color32(085, 075, 005, 255),
        new Color32(255, 126, 000, 255),
        new Color32(223, 027, 110, 255),
        new Color32(029, 228, 099, 255),
        new Color32(025, 158, 202, 255),
        new Color32(000, 000, 000, 255),
    };

    /// <summary>
    /// Level is 1-based: level 1 reads index 0 and level 20 reads index 19, while level 0 or
    /// anything above 20 falls outside the array and throws IndexOutOfRangeException.
    /// </summary>
    public static Color GetLevelColor(int level)
    {
        return LevelSelectColors[level - 1];
    }
}
