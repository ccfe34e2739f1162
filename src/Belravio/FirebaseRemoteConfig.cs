using System;
using System.Collections.Generic;
using Firebase.Extensions;
using UnityEngine;
using RemoteConfig = Firebase.RemoteConfig.FirebaseRemoteConfig;

namespace Belravio
{
	/// <summary>
	/// Remote Config over the given defaults: they answer until a fetch brings values, which are
	/// activated as soon as they arrive.
	/// </summary>
	public class FirebaseRemoteConfig
	{
		public enum FetchStatus
		{
			Success,
			Failure,
			Pending,
		}

		public static FirebaseRemoteConfig Instance { get; private set; }

		/// <summary>
		/// onFetched hears the fetch's status on the main thread, a failure too.
		/// </summary>
		public static void Initialize (Dictionary<string, object> defaults, Action<FetchStatus> onFetched)
		{
			Instance = new FirebaseRemoteConfig ();
			RemoteConfig.SetDefaults (defaults);

			var config = AppConfig.Instance.FirebaseRemoteConfig;
			var cacheExpiration = TimeSpan.FromSeconds (Debug.isDebugBuild ? config.CacheExpirationSecDev : config.CacheExpirationSec);
			RemoteConfig.FetchAsync (cacheExpiration).ContinueWithOnMainThread (task => {
				var status = (FetchStatus)Enum.Parse (typeof(FetchStatus), RemoteConfig.Info.LastFetchStatus.ToString ());
				if (status == FetchStatus.Success) {
					RemoteConfig.ActivateFetched ();
				}
				onFetched (status);
			});
		}

		public bool GetBool (string key)
		{
			return RemoteConfig.GetValue (key).BooleanValue;
		}

		public long GetLong (string key)
		{
			return RemoteConfig.GetValue (key).LongValue;
		}

		public string GetString (string key)
		{
			return RemoteConfig.GetValue (key).StringValue;
		}
	}
}
