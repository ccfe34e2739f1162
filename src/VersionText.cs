/*
 * Label component meant to show the app version and build number as "version (build)". Awake
 * destroys its whole GameObject, so the label is removed as soon as the component wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using Belravio;

/// <summary>
/// バージョン表記を行うテキスト
/// </summary>
[RequireComponent(typeof(Text))]
public class VersionText : MonoBehaviour
{
	/// <summary>
	/// テキスト
	/// </summary>
	Text text;

	void Awake()
	{
		// 製品版では表示しない
		Destroy (gameObject);
	}

	void Start()
	{
		// アプリ上で設定したバージョン・ビルド番号表示
		text.text = string.Format("{0} ({1})", NativeUtilsPlugin.GetVersion(), NativeUtilsPlugin.GetBuildNumber());
	}
}
