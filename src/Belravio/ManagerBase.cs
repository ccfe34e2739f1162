namespace Belravio
{
	public interface ManagerModule
	{
		void OnInitialize ();
	}

	/// <summary>
	/// ManagersBehaviour relays the application's pause, resume and quit to registered objects.
	/// </summary>
	public interface CallbackObject
	{
		void OnPause ();
		void OnResume ();
		void OnQuit ();
	}

	/// <summary>
	/// Instance stays null until a subclass's Initialize sets it and runs init.
	/// </summary>
	public class ManagerBase<T> where T : ManagerBase<T>, new()
	{
		public static T Instance { get; protected set; }

		protected virtual void init ()
		{
		}
	}
}
