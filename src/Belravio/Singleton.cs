using UnityEngine;

namespace BelravioLegacy
{
	/// <summary>
	/// Instance is the scene's component of type T, or a new GameObject holding one when the scene
	/// has none. Setup runs once, from Awake, before Start.
	/// </summary>
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		private static T instance;

		public static T Instance
		{
			get {
				if (instance == null) {
					instance = FindObjectOfType<T> ();
				}
				if (instance == null) {
					instance = new GameObject (typeof(T).Name).AddComponent<T> ();
				}
				return instance;
			}
		}

		protected virtual void Awake ()
		{
			if (instance == null) {
				instance = (T)this;
			}
			Setup ();
		}

		protected abstract void Setup ();
	}
}
