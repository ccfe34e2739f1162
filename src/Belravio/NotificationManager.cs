namespace Belravio
{
	public interface NotificationModule : ManagerModule, CallbackObject
	{
	}

	public class NotificationManager : MultiModuleManagerBase<NotificationManager, NotificationModule>
	{
	}

	/// <summary>
	/// Starts OneSignal with the app id from AppConfig; on iOS this asks for push permission.
	/// </summary>
	public class OneSignalModule : NotificationModule
	{
		public void OnInitialize ()
		{
			var config = AppConfig.Instance.OneSignal;
#if UNITY_IOS
			OneSignal.StartInit (config.IOS.AppID).EndInit ();
#else
			OneSignal.StartInit (config.Android.AppID, config.Android.GoogleProjectNumber).EndInit ();
#endif
		}

		public void OnPause () { }
		public void OnResume () { }
		public void OnQuit () { }
	}

	public class DummyNotificationModule : NotificationModule
	{
		public void OnInitialize () { }
		public void OnPause () { }
		public void OnResume () { }
		public void OnQuit () { }
	}
}
