/*
 * Sends analytics events to several modules at once. AnalyticsManager passes each event to every
 * module in Modules. AnalyticsParameter pairs a name with a boxed value and a type tag, so a
 * module knows how to unbox the value. DummyAnalyticsModule accepts every call and does nothing.
 */
namespace Belravio
{
	public class AnalyticsManager : MultiModuleManagerBase<AnalyticsManager, AnalyticsModule>
	{
		/// <summary>
		/// Every module gets the same name and the same parameter array, in list order.
		/// </summary>
		public void LogEvent (string name, params AnalyticsParameter[] parameters)
		{
			Modules.ForEach (m => m.LogEvent (name, parameters));
		}
	}

	public class AnalyticsParameter
	{
		public enum ValueType
		{
			Int,
			Long,
			Double,
			String,
		}

		public string Name { get; private set; }
		public object Value { get; private set; }
		public ValueType Type { get; private set; }

		/// <summary>
		/// An int argument binds to this constructor, because int converts better to long than to
		/// double, so it is tagged Long.
		/// </summary>
		public AnalyticsParameter (string name, long value) : this (name, value, ValueType.Long)
		{
		}

		public AnalyticsParameter (string name, double value) : this (name, value, ValueType.Double)
		{
		}

		public AnalyticsParameter (string name, string value) : this (name, value, ValueType.String)
		{
		}

		/// <summary>
		/// Modules unbox Value by this tag, so the tag has to match the boxed value's type.
		/// </summary>
		AnalyticsParameter (string name, object value, ValueType type)
		{
			Name = name;
			Value = value;
			Type = type;
		}
	}

	public class DummyAnalyticsModule : AnalyticsModule
	{
		public void OnInitialize () { }
		public void OnPause () { }
		public void OnResume () { }
		public void OnQuit () { }
		public void LogEvent (string name) { }
		public void LogEvent (string name, params AnalyticsParameter[] parameters) { }
		public void LogScreen (string screen) { }
		public void LogError (string name, string error) { }
		public void LogError (string name, System.Exception exception) { }
		public void SetUserProperty (string name, string property) { }
		public void SetUserId (string userId) { }
	}
}
