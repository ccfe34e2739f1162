using System;

using UnityEngine;
using UnityEngine.UI;
using Belravio;
using Belravio.Audio;

/// <summary>
/// ステージ選択画面で使われるセルのコンポーネント
/// </summary>
public class StageSelectCell : MonoBehaviour
{
	/// <summary>
	/// Lockのときの背景
	/// </summary>
	[SerializeField]
	private Color				bgLockColor				= default(Color);

	/// <summary>
	/// Openのときの背景
	/// </summary>
	[SerializeField]
	private Color				bgOpenColor				= default(Color);

	/// <summary>
	/// Clearのときの背景
	/// </summary>
	[SerializeField]
	private Color				bgClearColor			= default(Color);

	/// <summary>
	/// Lockの文字色
	/// </summary>
	[SerializeField]
	private Color				labelLockColor			= default(Color);

	/// <summary>
	/// Open時の文字色
	/// </summary>
	[SerializeField]
	private Color				labeOpenColor			= default(Color);

	/// <summary>
	/// Clear時の文字色
	/// </summary>
	[SerializeField]
	private Color				labeClearColor			= default(Color);

	/// <summary>
	/// 背景
	/// </summary>
	[SerializeField]
	private Image				backGround				= default(Image);

	/// <summary>
	/// クリア時の表面
	/// </summary>
	[SerializeField]
	private GameObject			surfaceCleard			= default(GameObject);

	/// <summary>
	/// ロック時の表面
	/// </summary>
	[SerializeField]
	private GameObject			surfaceLocked			= default(GameObject);

	/// <summary>
	/// オープン時の表面
	/// </summary>
	[SerializeField]
	private GameObject			surfaceOpen				= default(GameObject);

	/// <summary>
	/// アクティブの星
	/// </summary>
	[SerializeField]
	private GameObject			iconActiveStar			= default(GameObject);

	/// <summary>
	/// 無効の星
	/// </summary>
	[SerializeField]
	private GameObject			iconDisableStar			= default(GameObject);

	/// <summary>
	/// プレゼントのマーク
	/// </summary>
	[SerializeField]
	private GameObject			iconPresent				= default(GameObject);

	/// <summary>
	/// ヒントボタンにつけるはてなマーク
	/// </summary>
	[SerializeField]
	private GameObject			hintMark				= default(GameObject);

	/// <summary>
	/// ステージ番号を表示するラベル
	/// </summary>
	[SerializeField]
	private Text				label					= default(Text);

	/// <summary>
	/// このCellの種類
	/// </summary>
	[SerializeField]
	private CellType			cellType				= CellType.None;

	/// <summary>
	/// クリックされたときに発生するイベント
	/// </summary>
	public event Action<StageSelectCell> OnCellClick;

	/// <summary>
	/// このゲームオブジェクトが持っているステージの番号
	/// </summary>
	private int					stageNumber;

	/// <summary>
	/// ヒントが有効になっているならば true
	/// </summary>
	private bool				hintActive;

	/// <summary>
	/// 背景のクリア色
	/// </summary>
	public Color				BgClearColor	{ get { return bgClearColor; } set { bgClearColor = value; } }

	/// <summary>
	/// 自分がどの状態であるかをセットする
	/// </summary>
	/// <param name="type">Type.</param>
	public StageSelectCell SetType(CellType type)
	{
		// The setters only store values and return this for chaining. Nothing visible changes
		// until Apply.
		cellType = type;
		return this;
	}

	/// <summary>
	/// ステージ番号をセットする
	/// </summary>
	/// <param name="stageNumber">ステージ番号</param>
	public StageSelectCell SetStageNumber(int stageNumber)
	{
		this.stageNumber = stageNumber;
		return this;
	}

	/// <summary>
	/// ステージ番号を取得する
	/// </summary>
	/// <returns>The stage N umber.</returns>
	public int GetStageNUmber()
	{
		return stageNumber;
	}

	/// <summary>
	/// ヒントを持っているかどうかをセットする
	/// </summary>
	/// <param name="active">現在アクティブになっているならば<c>true</c></param>
	public StageSelectCell SetHintActive(bool active)
	{
		hintActive = active;
		return this;
	}

	/// <summary>
	/// ここまでの設定を有効にする.
	/// </summary>
	public void Apply()
	{
		// The number is written for every type, including None.
		label.text = stageNumber.ToString();

		// None matches no case, so colours, icons and surfaces keep their previous or prefab
		// state.
		switch (cellType)
		{
			case CellType.Lock:
			// 背景色
			backGround.color = bgLockColor;
			label.color = labelLockColor;

			// アイコンのオブジェクト
			iconActiveStar.SetActive(false);
			iconDisableStar.SetActive(false);
			hintMark.SetActive(false);
			// A locked cell with a hint shows the present mark in place of its number (see the
			// label below).
			iconPresent.SetActive(hintActive);

			// 表面のオブジェクト
			surfaceCleard.SetActive(false);
			surfaceLocked.SetActive(true);
			surfaceOpen.SetActive(false);

			label.SetActive(!hintActive);
			break;

			case CellType.Open:
			// 背景色
			backGround.color = bgOpenColor;
			label.color = labeOpenColor;

			// アイコンのオブジェクト
			iconActiveStar.SetActive(false);
			iconDisableStar.SetActive(true);
			// An open cell with a hint shows the question mark next to the unlit star.
			hintMark.SetActive(hintActive);
			iconPresent.SetActive(false);

			// 表面のオブジェクト
			surfaceCleard.SetActive(false);
			surfaceLocked.SetActive(false);
			surfaceOpen.SetActive(true);
			label.SetActive(true);
			break;

			case CellType.Clear:
			// 背景色
			backGround.color = bgClearColor;
			label.color = labeClearColor;

			// アイコンのオブジェクト
			iconActiveStar.SetActive(true);
			iconDisableStar.SetActive(false);
			hintMark.SetActive(false);
			iconPresent.SetActive(false);

			// 表面のオブジェクト
			surfaceCleard.SetActive(true);
			surfaceLocked.SetActive(false);
			surfaceOpen.SetActive(false);
			// The Clear case leaves the label's active state as it was, so it stays visible only
			// if it already was.
			break;
		}
	}

	/// <summary>
	/// 押されたとき
	/// </summary>
	public void OnClick()
	{
		// Locked cells swallow the click. No event fires and no sound plays.
		if (cellType == CellType.Lock)
		{
			return;
		}
		if (OnCellClick != null)
		{
			// Listeners run before the sound is played.
			OnCellClick(this);
		}
		// Unlike MainGUIController, there is no null check on AudioManager.Instance here.
		AudioManager.Instance.PlaySE(SE.se_select);
	}

	/// <summary>
	/// Cellの状態
	/// </summary>
	public enum CellType
	{
		/// <summary>
		/// This is the serialized default, left as it is until SetType is called.
		/// </summary>
		None,		// 設定されていない.
		Lock,		// 何かの条件により利用不能(ロックされている).
		Open,		// 未クリアのステージ.
		Clear		// クリア済みのステージ.
	}
}
