using System;

using UnityEngine;
using UnityEngine.UI;

public class StageSelectScrollView : MonoBehaviour
{
	/// <summary>
	/// Bottom inset in UI units reserved for the banner ad.
	/// </summary>
	static readonly float BannerOffsetYForScrollView = 50f;

	[SerializeField]
	private RectTransform	scrollRect			= default(RectTransform);

	[SerializeField]
	private RectTransform	content				= default(RectTransform);

	[SerializeField]
	private GameObject		panelStagePrefab	= default(GameObject);

	/// <summary>
	/// セルがクリックされたときに発生するイベント
	/// </summary>
	public event Action<int> OnCellClickEvent;

	/// <summary>
	/// バナー表示に対応してScrollViewのアンカーを調整する.
	/// </summary>
	/// <param name="isBannerAdsShow">If set to <c>true</c> is banner offset.</param>
	public void SetUpBottomSize(bool isBannerAdsShow)
	{
		// When no banner is shown, nothing changes and the prefab's offsets stay as they are.
		if (isBannerAdsShow)
		{
			// offsetMax - offsetMinはプレハブと同一なのでここでは固定で記載.
			this.scrollRect.offsetMin = new Vector2(scrollRect.offsetMax.x, BannerOffsetYForScrollView);
		}
	}

	/// <summary>
	/// Contentに要素を追加する
	/// </summary>
	/// <param name="type">セルの状態.</param>
	/// <param name="stageNumber">ステージの番号.</param>
	/// <param name="star">スターがついてればtrue.</param>
	/// <param name="hint">ヒントがついていればtrue.</param>
	/// <param name="stageColor">ステージの色.</param>
	public void AddElement(StageSelectCell.CellType type, int stageNumber, bool star, bool hint, Color stageColor)
	{
		var go = (GameObject)Instantiate(panelStagePrefab);
		// Passing false keeps the prefab's local layout values instead of preserving its world
		// position.
		go.transform.SetParent(content, false);

		var cs = go.GetComponent<StageSelectCell>();
		cs.OnCellClick += this.OnCellClick;
		// The stage colour only replaces the Clear background. It must be set before Apply to take
		// effect.
		cs.BgClearColor = stageColor;
		cs.SetType(type).SetStageNumber(stageNumber).SetHintActive(hint).Apply();
	}

	/// <summary>
	/// セルがクリックされたときに呼ばれるメソッド
	/// </summary>
	/// <param name="cell">クリックされたCell.</param>
	private void OnCellClick(StageSelectCell cell)
	{
		if (this.OnCellClickEvent != null)
		{
			// Listeners receive only the stage number, not the cell.
			this.OnCellClickEvent(cell.GetStageNUmber());
		}
	}
}
