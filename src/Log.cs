/*
 * Static logging wrappers over UnityEngine.Debug for plain messages and format strings at debug,
 * warning and error levels.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// UnityEngine.Debug.~の簡易エミュレータ。
/// 強制出力のメソッドを有さない代わりに、コンパイル時に消去可能。
/// ※プロジェクトのPlayerSettingに「DEVELOPMENT_BUILD」書かれていないとコンパイルされません。
/// PlayerSettings→Other Settings→Scripting Define Symbolsに「DEVELOPMENT_BUILD」記載してください。
/// </summary>
public static class Log
{
	/// <summary>
	/// Multiple Conditional attributes combine as OR. A call compiles in when either
	/// DEVELOPMENT_BUILD or UNITY_EDITOR is defined. Otherwise the call site disappears and its
	/// arguments are never evaluated, so no argument may carry a side effect the program relies on.
	/// </summary>
	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("UNITY_EDITOR")]
	public static void Debug(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("UNITY_EDITOR")]
	public static void Debug(string format, params object[] args)
	{
		UnityEngine.Debug.LogFormat(format, args);
	}

	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("UNITY_EDITOR")]
	public static void Warn(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("UNITY_EDITOR")]
	public static void Warn(string format, params object[] args)
	{
		UnityEngine.Debug.LogWarningFormat(format, args);
	}

	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("UNITY_EDITOR")]
	public static void Error(object message)
	{
		UnityEngine.Debug.LogError(message);
	}

	[Conditional("DEVELOPMENT_BUILD")]
	[Conditional("UNITY_EDITOR")]
	public static void Error(string format, params object[] args)
	{
		UnityEngine.Debug.LogErrorFormat(format, args);
	}
}
