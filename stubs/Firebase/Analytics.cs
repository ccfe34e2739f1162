// Stand-in for Firebase.Analytics (FirebaseAnalytics, Parameter): each event and its parameters are written to the log ("[analytics] ...").
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;
        public Parameter(string parameterName, string parameterValue) => text = parameterName + "=" + parameterValue;
        public Parameter(string parameterName, long parameterValue) => text = parameterName + "=" + parameterValue;
        public Parameter(string parameterName, double parameterValue) => text = parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture);
    }

    public sealed class FirebaseAnalytics
    {
        static void Write(string line) => Engine.Write("[analytics] " + line);

        public static void LogEvent(string name) => Write(name);
        public static void LogEvent(string name, params Parameter[] parameters) => Write(string.Join(" ", parameters.Select(p => p.text).Prepend(name)));
        public static void SetUserProperty(string name, string property) => Write("user property " + name + "=" + property);
        /// <summary>
        /// Only logged here; Firebase attaches the id to later events.
        /// </summary>
        public static void SetUserId(string userId) => Write("user id " + userId);
    }
}
