/*
 * Runs the stage-select screen for the level stored on GameManager. Awake caches that level, and
 * Start fills in its title, colour and cleared count, then builds 100 scroll-view cells whose
 * states come from SelectCell. Clicking a cell stores its stage number on GameManager and loads
 * the Game scene. The back button plays a sound and returns to LevelSelect.
 */
using Belravio;
using Audio = Belravio.Audio;
using BelravioLegacy;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace fill
{
	/// <summary>
	/// ステージ選択画面のコントローラ
	/// </summary>
	public class StageSelectGUIController : MonoBehaviour
	{
		[SerializeField]
		private GameObject objTextMode;

		[SerializeField]
		private GameObject objTextLevel;

		[SerializeField]
		private GameObject objTextCompleteCount;

		[SerializeField]
		private GameObject objImageToophy;

		[SerializeField]
		StageSelectScrollView scrollView = null;

		/// <summary>レベル</summary>
		int level;

		void Awake()
		{
			// Read in Awake so the level is set before Start uses it for every label and cell.
			level = GameManager.Instance.PlayStageLevel;
		}

		void Start()
		{
			objTextLevel.GetComponent<Text>().text = string.Format("Level {0}", level);
			objTextLevel.GetComponent<Text>().color = ColorPalette.GetLevelColor(level);
			StageClearInfo stageClearInfo = StageClearInfo.Instance;
			int clearCount = stageClearInfo.ClearCountOfLevel(level);
			objTextCompleteCount.GetComponent<Text>().text = string.Format("{0} / {1}", clearCount, 100);
			// The trophy appears only once the cleared count reaches all 100 stages of the level.
			objImageToophy.SetActive(clearCount >= 100);

			ConfigureButtonState();
		}

		void ConfigureButtonState()
		{
			StageClearInfo stageClearInfo = StageClearInfo.Instance;
			int unlockedMaxStage = stageClearInfo.MaxClearStageOfLevel(level);
			Color color = ColorPalette.GetLevelColor(level);
			for (int buttonIndex = 0; buttonIndex < 100; buttonIndex++)
			{
				int currentStageNumber = buttonIndex + 1;
				bool isHintStage = StageHelper.IsHintStage(level, currentStageNumber);
				bool isComplete = stageClearInfo.IsStageCleared(level, currentStageNumber);
				StageSelectCell.CellType type = SelectCell(currentStageNumber, unlockedMaxStage, isComplete);
				scrollView.AddElement(type, currentStageNumber, isComplete, isHintStage, color);
			}
			scrollView.OnCellClickEvent += ScrollViewOnCellClickEvent;

			ItemInfoObject itemInfo = ItemInfoObject.Instance;
			// Passes true when the remove-ads item is not owned.
			scrollView.SetUpBottomSize(!itemInfo.HasRemoveAdsItem);
		}

		/// <summary>
		/// Cleared wins over everything else. For example, with unlockedMaxStage 5, an uncleared
		/// stage 3 is Open, stage 6 is Open as the next stage, and stage 7 is Lock; with nothing
		/// cleared (0), only stage 1 opens.
		/// </summary>
		static StageSelectCell.CellType SelectCell(int stageNumber, int unlockedMaxStage, bool isComplete)
		{
			// 完了済み
			if (isComplete)
			{
				return StageSelectCell.CellType.Clear;
			}

			// 到達可能ステージならオープン
			if (stageNumber <= unlockedMaxStage)
			{
				return StageSelectCell.CellType.Open;
			}

			// 到達可能ステージの次の番号ならオープン
			if (stageNumber == unlockedMaxStage + 1)
			{
				return StageSelectCell.CellType.Open;
			}

			// 上記以外はロック
			return StageSelectCell.CellType.Lock;
		}

		static void ScrollViewOnCellClickEvent(int stageNumber)
		{
			GameManager gm = GameManager.Instance;
			gm.PlayStageNumber = stageNumber;
			SceneManager.LoadScene("Game");
		}

		public void OnClickBack()
		{
			AudioManager.Instance.PlaySE(Audio.SE.se_select);
			SceneManager.LoadScene("LevelSelect");
		}
	}
}
