using System;
using System.Collections.Generic;
using Belravio;

namespace Patterns.Unity
{
	/// <summary>
	/// One module per type: the first request creates it, runs OnInitialize and registers it for
	/// the application callbacks; later requests return the same object.
	/// </summary>
	public static class ManagerModuleCache
	{
		static readonly Dictionary<Type, ManagerModule> modules = new Dictionary<Type, ManagerModule> ();

		public static T GetModule<T> () where T : ManagerModule, new()
		{
			ManagerModule module;
			if (!modules.TryGetValue (typeof(T), out module)) {
				module = new T ();
				modules [typeof(T)] = module;
				module.OnInitialize ();
				var callbackObject = module as CallbackObject;
				if (callbackObject != null) {
					ManagersBehaviour.RegisterCallbackObject (callbackObject);
				}
			}
			return (T)module;
		}
	}
}
