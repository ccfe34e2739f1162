// Stand-in for the Haptic plugin: support comes from env HAPTIC_SUPPORTED ("1"/"true"; a desktop has none by default); Generate writes to the log where the device has haptics.
using System;
using UnityEngine;

namespace Haptic
{
    public enum FeedBackType { NortificationSuccess }

    public static class HapticPlugin
    {
        public static bool IsSupported()
        {
            var v = Environment.GetEnvironmentVariable("HAPTIC_SUPPORTED");
            return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
        }

        public static void Generate(FeedBackType type) { if (IsSupported()) Engine.Write("[haptic] " + type); }
    }
}
