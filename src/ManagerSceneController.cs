/*
 * When the scene starts, the serialized logo image fades to full opacity over 0.2 seconds with a
 * cubic ease-in, and the main scene loads once that tween completes.
 */
using Belravio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class ManagerSceneController : MonoBehaviour
{

	[SerializeField]
	Image logo;

	void Start()
	{
		this.ShowSecondSplash();
	}

	/// <summary>
	/// 第二スプラッシュを表示する
	/// </summary>
	private void ShowSecondSplash()
	{
		var DURATION = 0.2f;
		logo
			.DOFade(1.0f, DURATION)
			.SetEase(Ease.InCubic).OnComplete(SceneHelper.LoadMainScene);
	}
}
