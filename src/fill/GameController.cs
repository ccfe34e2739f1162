/*
 * Runs one stage of a panel puzzle. StartGame builds the panel grid through StageCreator, resets
 * per-stage state and picks background music, and Update passes single touches to HandleTouch once
 * the start animation has set the state to Play. Each touched panel receives the shared history
 * list, and when that list holds as many panels as the stage has, GameComplete records the clear.
 * The completion animation then calls CallbackFinishCompleteAnimation, which shows the clear
 * dialog with its reward, bonus-coin and next-stage flows. VisitNext either restarts the scene in
 * place for the next stage or loads another scene, and the private State value gates touch input
 * and GUI clicks throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belravio;
using Belravio.Audio;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace fill
{
	/// <summary>
	/// The singleton base supplies the Instance that GameGUIController and the dialogs reach this
	/// controller through.
	/// </summary>
	public class GameController : BelravioLegacy.Singleton<GameController>
	{
		[SerializeField]
		private GameCamera gameCamera;

		[SerializeField]
		private GameObject objParent;

		[SerializeField]
		private GameObject prefbPanel;

		[SerializeField]
		private UIParticleSystem uiParticleSystem;

		/// <summary>
		/// Raised at the end of every StartGame, after CountPanel is set, so subscribers can derive
		/// per-stage values such as the hint count from it.
		/// </summary>
		public event Action OnStartGame;

		public Color PanelColor { get; private set; }

		/// <summary>
		/// Number of panels the stage was built with; the stage counts as complete once
		/// historyPanel holds at least this many.
		/// </summary>
		public int CountPanel { get; private set; }

		private int consumeHintPerGame;
		/// <summary>
		/// Last panel under the finger. It is reset when the touch leaves the Began/Moved phases,
		/// so touching the same panel again later calls UpdatePanel again.
		/// </summary>
		private Panel currentPanel;
		/// <summary>
		/// Ordered panels of the player's current path, seeded with the start panel, so index 0 is
		/// the start panel. Panel methods receive this same list.
		/// </summary>
		private List<Panel> historyPanel;
		private State state;
		/// <summary>
		/// Read in StartGame before GameComplete marks the stage cleared, so the clear dialog and
		/// bonus coins see the status from before this play.
		/// </summary>
		private bool isAlreadyCompletedStage;
		private bool enableHapticFeedback;
		/// <summary>
		/// Where the next hint resumes: the OrderNum to draw next and the panel to link it from.
		/// Reset to 2 and the start panel on each StartGame.
		/// </summary>
		private int hintStartOrder;
		private Panel hintPrevPanel;
		/// <summary>
		/// Keeps StageFinish to one run per stage even if the animation callback fires again; reset
		/// by StartGame.
		/// </summary>
		private bool isFinishCompelteAnimationCalled;
		private bool requireIOSPushRegisterDialog;
		/// <summary>
		/// Set when a rewarded video grants its reward; suppresses the next-stage interstitial for
		/// this stage.
		/// </summary>
		private bool isRewardShown;

		private readonly StageCreator stageCreator = new StageCreator();
		/// <summary>
		/// Holds the interstitial event subscriptions; cleared before each new show and when the
		/// interstitial is dismissed.
		/// </summary>
		private readonly CompositeDisposable stageClearDisposable = new CompositeDisposable();
		/// <summary>
		/// Holds the rewarded-video subscriptions for one video; cleared when that video closes.
		/// </summary>
		private readonly CompositeDisposable rewardDisposable = new CompositeDisposable();
		/// <summary>
		/// Reset on each StartGame, suspended while the app is paused, and its PastTimeSec is
		/// logged with the clear event.
		/// </summary>
		private readonly PlayingTime playingTime = new PlayingTime();

		protected override void Setup ()
		{
			PanelColor = ColorUtil.GetRandomColor();
			uiParticleSystem.Parent = DialogManager.Instance.EffectLayer;
			if (RuntimeHelper.IsIOS) {
				// Only read from remote config on iOS; elsewhere the flag stays false.
				enableHapticFeedback = RemoteConfigWrapper.GetBool(RemoteConfigConstant.EnableFeatureIOSHaptic);
			}
		}

		private void Start ()
		{
			// Only the first stage of the scene starts here; later stages in the same scene start
			// from VisitNext.
			StartGame();
		}

		public void StartGame ()
		{
			PanelColor = ColorUtil.GetRandomColor();

			var gameManager = GameManager.Instance;

			playingTime.Reset();

			// ステージクリア済みかどうか
			var stageClearInfo = StageClearInfo.Instance;
			isAlreadyCompletedStage = stageClearInfo.IsStageCleared(
				gameManager.PlayStageLevel,
				gameManager.PlayStageNumber
			);

			// Ready makes Update ignore touches until CallbackFinishStartAnimation switches to
			// Play.
			state = State.Ready;

			historyPanel = new List<Panel>();

			// Clearing first drops the panels of the previous stage before the builder creates the
			// new grid.
			stageCreator.Clear();
			stageCreator.SetStageLevel(gameManager.PlayStageLevel)
				.SetStageNumber(gameManager.PlayStageNumber)
				.SetParent(objParent.transform)
				.SetPrefab(prefbPanel)
				.Create();
			CountPanel = stageCreator.CountPanel;

			// Seeds historyPanel with the start panel, so the path always begins there.
			stageCreator.StartPanel.SetStartPanel(historyPanel);
			hintStartOrder = 2;
			hintPrevPanel = stageCreator.StartPanel;

			gameCamera.SetCameraView(stageCreator.MatrixPanel);

			isFinishCompelteAnimationCalled = false;
			isRewardShown = false;
			// Invoked after CountPanel is assigned, since the GUI computes its hint count from it.
			OnStartGame?.Invoke();

			// BGM再生
			var candidateBgms = Enum.GetValues(typeof(BGM)).Cast<BGM>()
				.Where(v => v != BGM.bgm_top)
				.ToList()
			;
			// bgm_top is excluded, so a stage always plays one of the remaining tracks.
			var bgm = candidateBgms.Random();
			AudioManager.Instance.PlayBGM(bgm);
			// stage start
			AnalyticsWrapper.LogStageEvent(
				AnalyticsWrapper.StageEventName.play_stage,
				gameManager.PlayStageLevel,
				gameManager.PlayStageNumber
			);
		}

		/// <summary>
		/// Only acts in Play and only on exactly one touch; multi-touch input is ignored entirely.
		/// </summary>
		private void Update ()
		{
			if (state != State.Play) {
				return;
			}
			if (Input.touchCount == 1) {
				var touch = Input.GetTouch(0);
				HandleTouch(touch.position, touch.phase);
			}
		}

		/// <summary>
		/// Converts the screen point to world space and takes the 2D collider under it. UpdatePanel
		/// runs only when the panel under the finger changes, so dragging within one panel does not
		/// repeat it.
		/// </summary>
		private void HandleTouch (Vector3 touchPosition, TouchPhase touchPhase)
		{
			if (touchPhase == TouchPhase.Moved || touchPhase == TouchPhase.Began) {
				var objHitCollider = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(touchPosition));
				if (objHitCollider) {
					var currentPanel = objHitCollider.gameObject.GetComponent<Panel>();
					if (currentPanel) {
						if (this.currentPanel != currentPanel) {
							currentPanel.UpdatePanel(historyPanel, CountPanel);
						}
						this.currentPanel = currentPanel;
					}
					// Checked after any collider hit. Using <= still completes the stage if the
					// history somehow exceeds CountPanel.
					if (CountPanel <= historyPanel.Count) {
						GameComplete();
					}
				}
			} else {
				// Any other phase, Stationary included, clears currentPanel.
				currentPanel = null;
			}
		}

		private void OnApplicationPause (bool pauseStatus)
		{
			if (pauseStatus) {
				playingTime.Suspend();
			} else {
				playingTime.Resume();
			}
		}

		/// <summary>
		/// Switching to Complete first stops Update from handling further touches.
		/// </summary>
		private void GameComplete ()
		{
			state = State.Complete;

			AudioManager.Instance.StopBGM();
			AudioManager.Instance.PlaySE(SE.se_clear);

			// Every object tagged "Panel" plays its completion effect, not only those in the path.
			var panels = GameObject.FindGameObjectsWithTag("Panel");
			foreach (var panel in panels) {
				panel.GetComponent<Panel>().CompletePanel();
			}

			// play済みステージのクリアは加算しない
			var gameManager = GameManager.Instance;
			var stageClearInfo = StageClearInfo.Instance;
			// Counts are read before and after ClearStage; replaying a stage that was already
			// cleared leaves them equal. Example: 9 before and 10 after marks a new clear.
			var countClear = stageClearInfo.ClearCount();
			stageClearInfo.ClearStage(
				gameManager.PlayStageLevel,
				gameManager.PlayStageNumber
			);
			stageClearInfo.Save();
			var afterCountClear = stageClearInfo.ClearCount();

			requireIOSPushRegisterDialog = IsIOSPushRegisterStageCount(countClear, afterCountClear);

			LeaderboardAchievementManager.SubmitLeaderboardCompleteCount();
			LeaderboardAchievementManager.SubmitAchievement(gameManager.PlayStageLevel);
		}

		/// <summary>
		/// True only when this clear raised the count and the new count equals
		/// StageClearCountOfRegisterPush, so replays never trigger the push dialog.
		/// </summary>
		private bool IsIOSPushRegisterStageCount (int before, int after)
		{
			if (before == after) {
				return false;
			}
			return after == GameConst.StageClearCountOfRegisterPush;
		}

		public void CallbackFinishCompleteAnimation ()
		{
			if (isFinishCompelteAnimationCalled) {
				return;
			}
			isFinishCompelteAnimationCalled = true;

			StageFinish();
		}

		/// <summary>
		/// Bonus coins are granted only on a first clear of a hint stage. The reward handler
		/// re-evaluates SelectDialogByStage at click time. After ShowFirstStageBonus saves
		/// InitialRewardBonusPlayed, a later click on the same dialog therefore goes to ShowReward.
		/// </summary>
		private void StageFinish ()
		{
			var dialogManager = DialogManager.Instance;
			var itemInfoObject = ItemInfoObject.Instance;

			var gameManager = GameManager.Instance;
			var isHintStage = !isAlreadyCompletedStage && StageHelper.IsHintStage(
				gameManager.PlayStageLevel,
				gameManager.PlayStageNumber
			);

			var rewardBonusType = SelectRewardBonus();
			var type = SelectDialogByStage();
			var dialog = dialogManager.ShowClearDialog(type, rewardBonusType, isHintStage);
			dialog.OnRewardClickAsObservable().Subscribe(_ => {
				if (SelectDialogByStage() == ClearDialogController.DialogType.FirstStage) {
					ShowFirstStageBonus();
				} else {
					ShowReward(rewardBonusType);
				}
			});
			dialog.OnNextClickAsObservable().Subscribe(_ => {
				OnNextClick();
			});
			dialog.OnDestroyAsObservable().Subscribe(_ => {
				dialogManager.HideRewardParticle();
			});

			if (isHintStage) {
				var isExtraBonus = gameManager.PlayStageLevel == 1 &&
					gameManager.PlayStageNumber == GameConst.StageNumberOfLevel1ExtraBonusStage;
				var coinCount = isExtraBonus
					? ItemInfoObject.CoinCountForExtraBonusStage
					: ItemInfoObject.CoinCountForBonusStage;

				// Shows the coin dialog 800 ms after the clear dialog. AddTo(this) disposes the
				// pending timer if this controller is destroyed first.
				Observable.Timer(TimeSpan.FromMilliseconds(800))
					.Subscribe(unit => {
						var coinDialog = dialogManager.ShowHintGetIconDialog(coinCount);
						coinDialog.OnHideAsObservable().Subscribe(_ => {
							// Coins are added and saved only when the coin dialog hides.
							itemInfoObject.AddFreeCoinItem(coinCount);
							itemInfoObject.Save();

							dialogManager.ShowCoinEffect(
								coinCount,
								coinDialog.transform.position,
								dialogManager.CoinIconPosition
							);
							dialogManager.ShowRewardParticle();

							// The clear dialog becomes interactable only once no result dialogs
							// remain open.
							if (dialogManager.ResultDialogCount == 0) {
								dialog.Interactable(true);
							}
						});
					}).AddTo(this);
			}

			// stage complete
			var gameManager2 = GameManager.Instance;
			AnalyticsWrapper.LogStageEvent(
				AnalyticsWrapper.StageEventName.clear_stage,
				gameManager2.PlayStageLevel,
				gameManager2.PlayStageNumber,
				playingTime.PastTimeSec
			);
			AnalyticsWrapper.LogStageProgressEvent(
				gameManager2.PlayStageLevel,
				gameManager2.PlayStageNumber
			);
		}

		/// <summary>
		/// Level 1 stage 1 on its initial play always gets the roulette; other stages get a random
		/// bonus type.
		/// </summary>
		private RewardBonusType SelectRewardBonus ()
		{
			if (IsFirstStageInitialPlay()) {
				return RewardBonusType.Roulette;
			}
			return RewardBonusHelper.RandomValue();
		}

		// クリア
		private ClearDialogController.DialogType SelectDialogByStage ()
		{
			// A stage that was already cleared skips the first-stage check and goes straight to
			// the stage-number rule.
			var gameManager = GameManager.Instance;
			if (isAlreadyCompletedStage) {
				return SelectDialogByStageNumber(gameManager.PlayStageNumber);
			}

			if (IsFirstStageInitialPlay()) {
				return ClearDialogController.DialogType.FirstStage;
			}

			return SelectDialogByStageNumber(gameManager.PlayStageNumber);
		}

		/// <summary>
		/// The remote base is clamped to at least 1 so the modulo never divides by zero. With a
		/// base of 5, stages 1, 6 and 11 get the bonus button and stages 2 to 5 get only Next. A
		/// base of 0 or below offers the bonus on every stage.
		/// </summary>
		private static ClearDialogController.DialogType SelectDialogByStageNumber (int playStageNumber)
		{
			var firstStageNumberFromRemoteConfig = RemoteConfigWrapper.GetLong(RemoteConfigConstant.RewardBonusStageBaseNumber);
			firstStageNumberFromRemoteConfig = Math.Max(firstStageNumberFromRemoteConfig, 1L);
			return (playStageNumber - 1) % firstStageNumberFromRemoteConfig == 0
				? ClearDialogController.DialogType.NextAndBonusButton
				: ClearDialogController.DialogType.NextButtonOnly
			;
		}

		/// <summary>
		/// True only for level 1 stage 1 until ShowFirstStageBonus saves InitialRewardBonusPlayed
		/// as true.
		/// </summary>
		private static bool IsFirstStageInitialPlay ()
		{
			var gameManager = GameManager.Instance;
			var appInfo = ApplicationInfoObject.Instance;
			return !appInfo.InitialRewardBonusPlayed &&
				gameManager.PlayStageLevel == 1 &&
				gameManager.PlayStageNumber == 1
			;
		}

		/// <summary>
		/// If no video is in stock, an info dialog appears and nothing is subscribed. Otherwise the
		/// three handlers live in rewardDisposable until the video closes. The local isRewarded
		/// flag tells a skip apart from a completed view, and LoadReward preloads the next video.
		/// </summary>
		private void ShowReward (RewardBonusType type)
		{
			var dialogManager = DialogManager.Instance;
			if (!AdWrapper.HasRewardedVideo()) {
				dialogManager.ShowInfoFailMovieRewardByNoStockDialog();
				return;
			}

			var isRewarded = false;
			ObservableMoPub.OnReceivedRewardAsObservable().Subscribe(_ => {
				isRewarded = true;
				isRewardShown = true;
				ShowBonus(type);
			}).AddTo(rewardDisposable);
			ObservableMoPub.OnRewardedVideoClosedAsObservable().Subscribe(t => {
				rewardDisposable.Clear();
				if (!isRewarded) {
					dialogManager.ShowFailMovieRewardbySkipDialog();
				}
				AdWrapper.LoadReward();
			}).AddTo(rewardDisposable);
			ObservableMoPub.OnRewardedVideoShownAsObservable().Subscribe(c => {
				// rewarded moview show
				AnalyticsWrapper.LogAdEvent(AnalyticsWrapper.AdEventName.ad_begin_reward_movie_hint);
			}).AddTo(rewardDisposable);

			AdWrapper.ShowReward();
		}

		/// <summary>
		/// Only Roulette and TresureBox open a reward; any other value shows nothing.
		/// </summary>
		private static void ShowBonus (RewardBonusType type)
		{
			var dialogManager = DialogManager.Instance;
			switch (type) {
			case RewardBonusType.Roulette:
				dialogManager.CreateRouletteReward()
					.SetType(RouletteController.Type.Reward)
					.PlayRoulette();
				break;
			case RewardBonusType.TresureBox:
				dialogManager.CreateTreasureBoxReward();
				break;
			}
		}

		/// <summary>
		/// The first-stage roulette is played with a fixed result rank. The saved flag makes this
		/// path happen once per install.
		/// </summary>
		private static void ShowFirstStageBonus ()
		{
			var dialogManager = DialogManager.Instance;
			dialogManager.CreateRouletteReward()
				.SetType(RouletteController.Type.Reward)
				.PlayRoulette(RouletteController.FirstPlayResultRank);

			var appInfo = ApplicationInfoObject.Instance;
			appInfo.InitialRewardBonusPlayed = true;
			appInfo.Save();
		}

		/// <summary>
		/// When the iOS push dialog is needed, the interstitial and advancing wait for the player's
		/// choice. OK advances one frame after the notification setup call, and Cancel advances
		/// without an interstitial.
		/// </summary>
		private void OnNextClick ()
		{
			AudioManager.Instance.PlaySE(SE.se_select);
			if (RuntimeHelper.IsIOS && requireIOSPushRegisterDialog) {
				// push permission dialog
				var dialogManager = DialogManager.Instance;
				var dialog = dialogManager.ShowIOSPushRegisterDialog();
				dialog.OnOkClickAsObservable().Subscribe(_ => {
					NotificationManager.Initialize<OneSignalModule>();
				});
				dialog.OnOkClickAsObservable().DelayFrame(1).Subscribe(_ => {
					ShowNextInterstitial();
					VisitNext();
				});
				dialog.OnCancelClickAsObservable().Subscribe(_ => {
					VisitNext();
				});
			} else {
				ShowNextInterstitial();
				VisitNext();
			}
		}

		/// <summary>
		/// No interstitial appears if a reward video paid out this stage, or while the clear count
		/// is below the remote threshold. With a threshold of 3, a player with 2 clears sees none.
		/// </summary>
		private void ShowNextInterstitial ()
		{
			if (isRewardShown) {
				return;
			}

			var stageInfo = StageClearInfo.Instance;
			if (stageInfo.ClearCount() < RemoteConfigWrapper.GetLong(RemoteConfigConstant.InitAdFreeTimeNext)) {
				return;
			}

			// The SDK reports a show or click after VisitNext has moved on, so the cleared stage is
			// read now.
			var level = GameManager.Instance.PlayStageLevel;
			var stage = GameManager.Instance.PlayStageNumber;
			// Drops the handlers from the last interstitial so each show is logged once; they are
			// dropped too when this one closes, as the next scene may show later interstitials.
			stageClearDisposable.Clear();
			ObservableMoPub.OnInterstitialDismissedAsObservable()
				.Subscribe(adUnitId => stageClearDisposable.Clear())
				.AddTo(stageClearDisposable)
			;
			// mopub: ads.impressions
			ObservableMoPub.OnInterstitialShownAsObservable()
				.Subscribe(adUnitId => {
					// interstitial stage clear show
					AnalyticsWrapper.LogAdEvent(
						AnalyticsWrapper.AdEventName.ad_show_interstitial_stage_clear,
						level,
						stage
					);
				}).AddTo(stageClearDisposable)
			;
			// mopub: ads.clicks
			ObservableMoPub.OnInterstitialClickedAsObservable()
				.Subscribe(adUnitId => {
					// interstitial stage clear click
					AnalyticsWrapper.LogAdEvent(
						AnalyticsWrapper.AdEventName.ad_click_interstitial_stage_clear,
						level,
						stage
					);
				}).AddTo(stageClearDisposable)
			;
			AdWrapper.ShowNextGame();
			AdWrapper.LoadInterstitialNext();
		}

		/// <summary>
		/// Stage 100 of level 20 returns to LevelSelect. Stage 100 of any other level moves to
		/// stage 1 of the next level, so level 3 stage 100 leads to level 4 stage 1 in StageSelect.
		/// Any other stage increments the number and restarts in this scene.
		/// </summary>
		private void VisitNext ()
		{
			var gameManager = GameManager.Instance;
			if (gameManager.PlayStageLevel == 20 &&
				gameManager.PlayStageNumber == 100
			) {
				SceneManager.LoadScene("LevelSelect");
			} else if (gameManager.PlayStageNumber == 100) {
				gameManager.PlayStageLevel += 1;
				gameManager.PlayStageNumber = 1;
				SceneManager.LoadScene("StageSelect");
			} else {
				GameManager.Instance.PlayStageNumber += 1;
				stageCreator.Clear();
				StartGame();
			}
		}

		/// <summary>
		/// GUI clicks are accepted only in Play, so Ready, Pause, Hint and Complete all ignore
		/// them.
		/// </summary>
		public bool IsEnableGUI ()
		{
			return state == State.Play;
		}

		/// <summary>
		/// Unpausing always sets Play, whatever state preceded the pause.
		/// </summary>
		public void SetPause (bool pause)
		{
			state = pause ? State.Pause : State.Play;
		}

		/**
		 * スタートアニメーションの完了を受ける
		 */
		public void CallbackFinishStartAnimation ()
		{
			state = State.Play;
		}

		public void ShowHint ()
		{
			AudioManager.Instance.PlaySE(SE.se_button_hint);
			// Hint state blocks touches until ShowHintCoroutine sets Play again.
			state = State.Hint;
			consumeHintPerGame += 1;
			StartCoroutine(ShowHintCoroutine());

			// hint use
			var gameManager = GameManager.Instance;
			AnalyticsWrapper.LogStageEvent(
				AnalyticsWrapper.StageEventName.use_hint,
				gameManager.PlayStageLevel,
				gameManager.PlayStageNumber
			);
		}

		/// <summary>
		/// First passes the start panel, historyPanel[0], to UpdatePanel with true. It then takes
		/// five steps 0.07 s apart, each showing the hint on the panel whose OrderNum matches the
		/// next order, linked from the previous panel. A step with no matching panel leaves the
		/// order unchanged. Example: starting at 2, it draws 2 to 6, and the next hint starts at 7.
		/// </summary>
		private IEnumerator ShowHintCoroutine ()
		{
			var startPanel = historyPanel[0];
			startPanel.UpdatePanel(historyPanel, CountPanel, true);

			var orderDraw = hintStartOrder;
			var prevPanel = hintPrevPanel;
			var objPanels = GameObject.FindGameObjectsWithTag("Panel");
			for (var i = 0; i <= 4; i++) {
				yield return new WaitForSeconds(0.07f);
				foreach (var objPanel in objPanels) {
					var panel = objPanel.GetComponent<Panel>();
					if (orderDraw == panel.OrderNum) {
						panel.ShowHint(prevPanel);
						orderDraw += 1;
						prevPanel = panel;
						break;
					}
				}
			}
			// Saved so the next hint of this stage continues the same chain.
			hintStartOrder = orderDraw;
			hintPrevPanel = prevPanel;
			state = State.Play;
		}

		private enum State {
			Ready,
			Play,
			Pause,
			Hint,
			Complete,
		}
	}
}
