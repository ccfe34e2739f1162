using UnityEngine;

namespace Belravio
{
	/// <summary>
	/// Native dialogs and app facts; this desktop build answers them itself, and an alert goes to
	/// the log.
	/// </summary>
	public static class NativeUtilsPlugin
	{
		public static void Alert (string title, string message)
		{
			Debug.Log (string.Format ("[alert] {0}: {1}", title, message));
		}

		public static string GetVersion ()
		{
			return fill.Version.BundleVersion;
		}

		public static string GetBuildNumber ()
		{
			return fill.Version.AndroidVersionCode.ToString ();
		}

		public static int GetWidth ()
		{
			return Screen.width;
		}
	}
}
