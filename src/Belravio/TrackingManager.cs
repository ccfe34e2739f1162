namespace Belravio
{
	public interface TrackingModule : ManagerModule, CallbackObject
	{
	}

	public class TrackingManager : MultiModuleManagerBase<TrackingManager, TrackingModule>
	{
	}

	/// <summary>
	/// Hands attribution to the AppsFlyer SDK through the platform plugin; the editor and iOS get
	/// the stub.
	/// </summary>
	public class AppsFlyerModule : TrackingModule
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		private readonly AppsFlyerPlugin plugin = new AppsFlyerPlugin_Android ();
#else
		private readonly AppsFlyerPlugin plugin = new AppsFlyerPlugin_Stub ();
#endif

		public void OnInitialize ()
		{
			plugin.OnInitialize ();
		}

		public void OnPause () { }
		public void OnResume () { }
		public void OnQuit () { }
	}

	public class DummyTrackingModule : TrackingModule
	{
		public void OnInitialize () { }
		public void OnPause () { }
		public void OnResume () { }
		public void OnQuit () { }
	}
}
