/*
 * Drives the in-game HUD: the stage label, the menu dialog, the coin counter and a hint button.
 * The button's mode (free first hint, hint item or coin purchase) is recomputed when a stage
 * starts or when item or first-hint data change. countHint caps hints per stage and drops with
 * each hint shown through ShowHint, which hands off to GameController.ShowHint. Clicks check
 * IsEnableGUI and pause the game while dialogs are open. A UniRx timer blinks the finger icon
 * toward the hint or coin icon after an idle time and restarts after each hint button press.
 */
using System;
using LitJson;
using Belravio;
using Belravio.Audio;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace fill
{
	public class GameGUIController : MonoBehaviour
	{
		[SerializeField]
		private Text stageText;

		[SerializeField]
		private Button menuButton;

		[SerializeField]
		private GameObject dialogMenu;

		[SerializeField]
		private HintButtonController hintButtonController;

		[SerializeField]
		private FingerIcon fingerIcon;

		[SerializeField]
		private CoinCount coinCount;

		/// <summary>
		/// Per-stage hint allowance, separate from the stored hint items and coins.
		/// </summary>
		private int countHint;
		/// <summary>
		/// Refers to whichever timer is current: first the one-shot delay, then the repeating
		/// interval that replaces it.
		/// </summary>
		private IDisposable iconTimerDispoable;

		/// <summary>
		/// Paired with OnDisable, which removes the same handlers.
		/// </summary>
		private void OnEnable ()
		{
			var gameController = GameController.Instance;
			gameController.OnStartGame += OnStartGame;

			var itemInfo = ItemInfoObject.Instance;
			itemInfo.OnHintCountChange += OnHintCountChange;
			itemInfo.OnCoinCountChange += OnCoinCountChange;

			var appInfo = ApplicationInfoObject.Instance;
			appInfo.OnConsumeFirstHint += OnConsumeFirstHint;
		}

		private void OnDisable ()
		{
			var gameController = GameController.Instance;
			// アプリ起動直後に呼ばれる処理で gameController が Destroy されているかも（タイミング不明）
			// で空 instance が出来上がっているケースがあったので、ここでチェックする
			if (gameController) {
				gameController.OnStartGame -= OnStartGame;
			}

			var itemInfo = ItemInfoObject.Instance;
			itemInfo.OnHintCountChange -= OnHintCountChange;
			itemInfo.OnCoinCountChange -= OnCoinCountChange;

			var appInfo = ApplicationInfoObject.Instance;
			appInfo.OnConsumeFirstHint -= OnConsumeFirstHint;
		}

		/// <summary>
		/// Calls OnStartGame once directly, so the label and hint count are filled in without
		/// waiting for the event.
		/// </summary>
		private void Start ()
		{
			OnStartGame();

			menuButton.OnClickAsObservable().Subscribe(_ => {
				OnClickMenu();
			});
			// The shop pauses the game and stops blinking; closing it unpauses and restarts the
			// idle timer.
			coinCount.OnClickAsObservable().Subscribe(_ => {
				var gameController = GameController.Instance;
				gameController.SetPause(true);
				ClearHintIconTimer();
				var dialogManager = DialogManager.Instance;
				var shopDialog = dialogManager.ShowShopDialog();
				shopDialog.OnDestroyAsObservable().Subscribe(u => {
					gameController.SetPause(false);
					StartHintIconTimer();
				});
			});

			hintButtonController.OnClickAsObservable().Subscribe(state => {
				ClearHintIconTimer();
				switch (state)
				{
				// The free first hint consumes no item. It marks ConsumeFirstHint and saves it.
				// Leaving via return when no hints remain skips the timer restart, while the break
				// paths reach it.
				case HintButtonController.State.HintFinger:
					if (!GameController.Instance.IsEnableGUI()) {
						break;
					}
					if (countHint <= 0) {
						AudioManager.Instance.PlaySE(SE.se_button_no_hint);
						return;
					}
					var appInfo = ApplicationInfoObject.Instance;
					appInfo.ConsumeFirstHint = true;
					appInfo.Save();
					ShowHint();
					break;
				case HintButtonController.State.HintIcon:
					OnClickHint();
					break;
				case HintButtonController.State.CoinIcon:
					OnClickCoin();
					break;
				}
				// After a press, the first blink waits an extra 3.5 seconds.
				StartHintIconTimer(3.5f);
			});
		}

		private void OnStartGame ()
		{
			var gameManager = GameManager.Instance;
			stageText.text = string.Format(
				"Level {0} - {1}",
				gameManager.PlayStageLevel,
				gameManager.PlayStageNumber
			);
			stageText.color = ColorPalette.GetLevelColor(gameManager.PlayStageLevel);

			var gameController = GameController.Instance;
			var countPanel = gameController.CountPanel - 1;
			// Example: 16 panels give floor(15 / 5) = 3 hints; 5 panels give floor(0.8) = 0.
			countHint = (int)Math.Floor(countPanel / 5.0);

			UpdateHintButtonState();
			ClearHintIconTimer();
			StartHintIconTimer();
		}

		private void OnCoinCountChange (ItemInfoObject.IntPair intPair)
		{
			UpdateHintButtonState();
		}

		private void OnHintCountChange (ItemInfoObject.IntPair intPair)
		{
			UpdateHintButtonState();
		}

		private void OnConsumeFirstHint (bool value)
		{
			UpdateHintButtonState();
		}

		/// <summary>
		/// Finger mode applies while the free first hint is unused and hints remain. Otherwise the
		/// button uses hint-item mode if items are held, and coin mode if not.
		/// </summary>
		private void UpdateHintButtonState ()
		{
			var appInfo = ApplicationInfoObject.Instance;
			if (!appInfo.ConsumeFirstHint && 0 < countHint) {
				hintButtonController.SetState(HintButtonController.State.HintFinger);
				fingerIcon.Show(FingerIcon.Position.HintIcon);
			} else {
				var itemInfo = ItemInfoObject.Instance;
				if (itemInfo.HasHintItemCount) {
					hintButtonController.SetState(HintButtonController.State.HintIcon);
				} else {
					hintButtonController.SetState(HintButtonController.State.CoinIcon);
				}
			}
		}

		/// <summary>
		/// Pausing first blocks other clicks. GameController.ShowHint then moves the state to Hint,
		/// and its coroutine returns it to Play.
		/// </summary>
		public void OnClickHint ()
		{
			var gameController = GameController.Instance;
			if (!gameController.IsEnableGUI()) {
				return;
			}

			if (countHint <= 0) {
				AudioManager.Instance.PlaySE(SE.se_button_no_hint);
				return;
			}
			AudioManager.Instance.PlaySE(SE.se_select);
			gameController.SetPause(true);

			var itemObj = ItemInfoObject.Instance;
			itemObj.ConsumeHintItem();
			itemObj.Save();

			ShowHint();
		}

		private void  OnClickCoin()
		{
			var gameController = GameController.Instance;
			if (!gameController.IsEnableGUI()) {
				return;
			}

			if (countHint <= 0) {
				AudioManager.Instance.PlaySE(SE.se_button_no_hint);
				return;
			}

			var itemObj = ItemInfoObject.Instance;
			// Without enough coins, the no-coin dialog opens. Its OK opens the shop one frame
			// later, and each dialog unpauses the game when destroyed.
			if (itemObj.CoinItemCount < ItemInfoObject.CoinCountForOneHint) {
				var dialogManager = DialogManager.Instance;
				var infoDialog = dialogManager.ShowNoCoinDialog();
				gameController.SetPause(true);
				infoDialog.OnDestroyAsObservable().Subscribe(u => {
					gameController.SetPause(false);
				});
				infoDialog.OnOkClickAsObservable().DelayFrame(1).Subscribe(_ => {
					gameController.SetPause(true);
					var shopDialog = dialogManager.ShowShopDialog();
					shopDialog.OnDestroyAsObservable().Subscribe(x => {
						gameController.SetPause(false);
					});
				});
				AudioManager.Instance.PlaySE(SE.se_button_no_hint);
				return;
			}

			itemObj.ConsumeCoinItemForHint();
			itemObj.Save();

			AudioManager.Instance.PlaySE(SE.se_select);
			gameController.SetPause(true);
			ShowHint();
		}

		public void OnClickMenu ()
		{
			var gameController = GameController.Instance;
			if (!gameController.IsEnableGUI()) {
				return;
			}
			AudioManager.Instance.PlaySE(SE.se_select);
			gameController.SetPause(true);

			dialogMenu.SetActive(true);
		}

		public void OnClickMenuResume ()
		{
			AudioManager.Instance.PlaySE(SE.se_select);
			dialogMenu.SetActive(false);
			GameController.Instance.SetPause(false);
		}

		/// <summary>
		/// Pausing before the scene load stops touches from reaching the stage in the meantime.
		/// </summary>
		public void OnClickMenuSelectStage ()
		{
			AudioManager.Instance.PlaySE(SE.se_select);
			GameController.Instance.SetPause(true);
			SceneManager.LoadScene("StageSelect");
		}

		public void  OnClickMenuTop ()
		{
			AudioManager.Instance.PlaySE(SE.se_select);
			GameController.Instance.SetPause(true);
			SceneHelper.LoadMainScene();
		}

		private void ShowHint ()
		{
			// Decrements the local per-stage allowance before handing off to GameController.
			countHint -= 1;
			GameController.Instance.ShowHint();
		}

		/// <summary>
		/// No timer starts once the allowance is used up. The remote wait is clamped to at least 3
		/// s. Example: with a remote value of 5 and a delay of 3.5, the first blink comes at 8.5 s
		/// and then every 10.1 s.
		/// </summary>
		private void StartHintIconTimer (float delayTimeSec = 0f)
		{
			if (countHint <= 0) {
				return;
			}
			var sec = RemoteConfigWrapper.GetLong(RemoteConfigConstant.HintIconBlinkWaitTimeSec);
			var waitTimeSec = delayTimeSec + Math.Max(3, sec);
			iconTimerDispoable = Observable.Timer(TimeSpan.FromSeconds(waitTimeSec))
				.Subscribe(unit => {
					Blink();
					iconTimerDispoable = Observable.Interval(TimeSpan.FromSeconds(waitTimeSec + 1.6f))
						.Subscribe(_ => {
							Blink();
						})
						.AddTo(this)
					;
				})
				.AddTo(this)
			;
		}

		private void Blink ()
		{
			var itemInfo = ItemInfoObject.Instance;
			// Points at the hint icon when a hint item or enough coins for one hint are available,
			// otherwise at the coin icon.
			if (itemInfo.HasHintItemCount || itemInfo.ExistCoinItemForHint()) {
				fingerIcon.Blink(2, FingerIcon.Position.HintIcon);
			} else {
				fingerIcon.Blink(2, FingerIcon.Position.CoinIcon);
			}
		}

		private void ClearHintIconTimer ()
		{
			fingerIcon.Hide();
			if (iconTimerDispoable != null) {
				iconTimerDispoable.Dispose();
			}
		}
	}
}
