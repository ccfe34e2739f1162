/*
 * Forwards Unity's pause, resume and quit events to registered CallbackObject instances through
 * one hidden GameObject, which is created on first registration and kept across scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belravio
{
	public class ManagersBehaviour : MonoBehaviour
	{
		public static ManagersBehaviour Instance;

		private static void createBehaviorIfNeed ()
		{
			// Later registrations reuse the existing host object.
			if (Instance != null) {
				return;
			}

			var go = new GameObject ();
			go.name = "~ManagersBehavior";
			DontDestroyOnLoad (go);
			Instance = go.AddComponent<ManagersBehaviour> ();
		}

		/// <summary>
		/// A set, so registering the same object twice stores it once.
		/// </summary>
		private static HashSet<CallbackObject> callbackObjects = new HashSet<CallbackObject> ();
		public static void RegisterCallbackObject (CallbackObject obj)
		{
			createBehaviorIfNeed ();
			callbackObjects.Add (obj);
		}

		public static void UnRegisterCallbackObject (CallbackObject obj)
		{
			callbackObjects.Remove (obj);
		}

		private void OnApplicationPause (bool pauseStatus)
		{
			// ToList snapshots the set, so callbacks may register or unregister objects during the
			// loop.
			callbackObjects.ToList ().ForEach (o => {
					Debug.Log (o);
			});

			if (pauseStatus) {
				callbackObjects.ToList ().ForEach (o => {
						o.OnPause ();
				});
			} else {
				callbackObjects.ToList ().ForEach (o => {
						o.OnResume ();
				});
			}
		}

		private void OnApplicationQuit ()
		{
			callbackObjects.ToList ().ForEach (o => {
					o.OnQuit ();
			});
		}
	}
}
