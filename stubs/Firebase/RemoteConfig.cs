// Stand-in for Firebase.RemoteConfig (6.x static API): there is no server, so a fetch fails on the next frame and the defaults stand.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public struct ConfigValue
    {
        readonly string value;
        internal ConfigValue(string value) => this.value = value;

        public string StringValue => value ?? "";
        public bool BooleanValue => Array.IndexOf(new[] { "1", "true", "t", "yes", "y", "on" }, StringValue.ToLowerInvariant()) >= 0;
        public double DoubleValue => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
        public long LongValue => long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : (long)DoubleValue;
    }

    public sealed class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
    }

    public sealed class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, string> defaults = new();

        static FirebaseRemoteConfig() => Engine.OnReset += () => { defaults.Clear(); Info = new ConfigInfo(); };

        public static ConfigInfo Info { get; private set; } = new ConfigInfo();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            FirebaseRemoteConfig.defaults.Clear();
            foreach (var kv in defaults)
                FirebaseRemoteConfig.defaults[kv.Key] = kv.Value is bool b ? (b ? "true" : "false") : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
        }

        public static ConfigValue GetValue(string key) => new ConfigValue(defaults.TryGetValue(key, out var v) ? v : "");

        /// <summary>
        /// cacheExpiration is ignored; with no server every fetch fails anyway.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Engine.Write("[remoteconfig] fetch");
            Info.LastFetchStatus = LastFetchStatus.Pending;
            var fetch = new TaskCompletionSource<bool>();
            MainThread.Post(() =>
            {
                Info.LastFetchStatus = LastFetchStatus.Failure;
                Engine.Write("[remoteconfig] fetch failed: no server; defaults stand");
                fetch.SetException(new FirebaseException("fetch failed: no server"));
            });
            return fetch.Task;
        }

        /// <summary>
        /// Always false here; Firebase returns true when it activates newly fetched values.
        /// </summary>
        public static bool ActivateFetched() => false;
    }
}
