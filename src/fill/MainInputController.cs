/*
 * Quits the application whenever Escape is pressed, which Unity also reports for the Android back
 * button.
 */
using UnityEngine;
using fill;

namespace fill
{
	/// <summary>
	/// メイン画面の入力をコントロールする
	/// 
	/// メインシーン直下に配置
	/// </summary>
	public class MainInputController : MonoBehaviour
	{
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		}
	}
}
