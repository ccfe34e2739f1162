/*
 * Holds the app's bundle identifier, bundle version string and Android version code as fixed
 * values.
 */
using UnityEngine;

namespace fill
{
    public static class Version
    {
        public static readonly string BundleIdentifier = "com.taldanor.fill";

        public static readonly string BundleVersion = "4.3.0";

        public static readonly int AndroidVersionCode = 90;
    }
}
