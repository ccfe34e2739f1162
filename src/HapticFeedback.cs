/*
 * Triggers haptic feedback of the given type through HapticPlugin, and does nothing when the
 * player preference turns haptics off.
 */
using fill;
using Haptic;

/// <summary>
/// ハプティックフィードバック制御クラス
/// </summary>
public static class HapticFeedback
{
    public static void Generate(FeedBackType type)
    {
        if (!PreferenceManager.EnableHapticFeedback)
        {
            return;
        }
        // ハプティックフィードバック生成
        HapticPlugin.Generate(type);
    }
}
