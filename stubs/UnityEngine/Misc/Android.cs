// Stand-in for Unity's Android bridge (AndroidJavaObject/Class/Proxy/Runnable, AndroidJNI, jvalue): type surface only, off an Android device every use throws; and SystemInfo.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

#pragma warning disable CS8981
    public struct jvalue { }
#pragma warning restore CS8981

    public class AndroidJavaObject : IDisposable
    {
        internal static Exception NoJava() => new NotSupportedException("Android Java bridge is not available on this platform");
        protected AndroidJavaObject() { }
        public AndroidJavaObject(string className, params object[] args) { throw NoJava(); }
        public void Call(string methodName, params object[] args) => throw NoJava();
        public T Call<T>(string methodName, params object[] args) => throw NoJava();
        public void CallStatic(string methodName, params object[] args) => throw NoJava();
        public T CallStatic<T>(string methodName, params object[] args) => throw NoJava();
        public T Get<T>(string fieldName) => throw NoJava();
        public T GetStatic<T>(string fieldName) => throw NoJava();
        public IntPtr GetRawObject() => throw NoJava();
        public IntPtr GetRawClass() => throw NoJava();
        /// <summary>
        /// Disposing does nothing here, where Unity's Dispose releases the Java object reference it
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NoJava(); }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { throw AndroidJavaObject.NoJava(); }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) => throw AndroidJavaObject.NoJava();
        public static jvalue[] CreateJNIArgArray(object[] args) => throw AndroidJavaObject.NoJava();
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) => throw AndroidJavaObject.NoJava();
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives "Desktop (" plus the runtime's OS description, not the hardware model Unity
        /// reports.
        /// </summary>
        public static string deviceModel => "Desktop (" + System.Runtime.InteropServices.RuntimeInformation.OSDescription + ")";
    }
}
