/*
 * Implements the AppsFlyer plugin interface with empty methods: every call does nothing, and no
 * conversion callback ever fires.
 */
using System;

namespace Belravio
{
    public class AppsFlyerPlugin_Stub : AppsFlyerPlugin
    {
        public void OnInitialize()
        {
        }

        public void OnResume()
        {
        }

        public void SetOnConversion(Action<string> onConversion)
        {
        }

        public void LogEvent(string name, params AnalyticsParameter[] parameters)
        {
        }

        public void SetUserId(string userId)
        {
        }
    }
}
