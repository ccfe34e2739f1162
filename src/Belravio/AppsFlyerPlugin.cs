/*
 * Contract for an event-reporting plugin: initialization, a callback that receives conversion data
 * as a string, named events with parameters, and a user id.
 */
using System;
using UnityEngine;
namespace Belravio
{
    public interface AppsFlyerPlugin
    {
        void OnInitialize ();

        void SetOnConversion (Action<string> onConversion);

        void LogEvent (string name, params AnalyticsParameter[] parameters);

        void SetUserId (string userId);
    }
}
