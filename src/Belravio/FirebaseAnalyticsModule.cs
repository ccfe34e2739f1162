/*
 * Sends analytics calls to Firebase Analytics. Each AnalyticsParameter becomes a Firebase
 * Parameter chosen by its type tag. Pause, resume and quit need no work here.
 */
using System;
using System.Linq;
using Firebase.Analytics;

namespace Belravio
{
	public class FirebaseAnalyticsModule : AnalyticsModule
	{
		public void OnInitialize () { }
		public void OnPause () { }
		public void OnResume () { }
		public void OnQuit () { }

		public void LogEvent (string name)
		{
			FirebaseAnalytics.LogEvent (name);
		}

		public void LogEvent (string name, params AnalyticsParameter[] parameters)
		{
			FirebaseAnalytics.LogEvent (name, parameters.Select (toParameter).ToArray ());
		}

		public void LogScreen (string screen)
		{
			// A screen is logged as a screen_view event, with the screen's name under screen_name.
			FirebaseAnalytics.LogEvent ("screen_view", new Parameter ("screen_name", screen));
		}

		public void LogError (string name, string error)
		{
			FirebaseAnalytics.LogEvent (name, new Parameter ("error", error));
		}

		public void LogError (string name, Exception exception)
		{
			// Only the exception's message is sent, under the error parameter of the named event.
			LogError (name, exception.Message);
		}

		public void SetUserProperty (string name, string property)
		{
			FirebaseAnalytics.SetUserProperty (name, property);
		}

		public void SetUserId (string userId)
		{
			FirebaseAnalytics.SetUserId (userId);
		}

		static Parameter toParameter (AnalyticsParameter p)
		{
			// Value is unboxed by the exact type its tag names, so a tag that doesn't match the
			// boxed type throws InvalidCastException; Int values are widened to long.
			switch (p.Type) {
			case AnalyticsParameter.ValueType.Int:
				return new Parameter (p.Name, (long)(int)p.Value);
			case AnalyticsParameter.ValueType.Long:
				return new Parameter (p.Name, (long)p.Value);
			case AnalyticsParameter.ValueType.Double:
				return new Parameter (p.Name, (double)p.Value);
			// String, and any tag not listed above, takes the string cast.
			default:
				return new Parameter (p.Name, (string)p.Value);
			}
		}
	}
}
