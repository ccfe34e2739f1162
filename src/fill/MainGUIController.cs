/*
 * Wires the title screen's buttons through UniRx click streams: a sound toggle, either a
 * haptic-feedback toggle or a leaderboard button depending on device support, a shop button and a
 * share button. After wiring, Start pauses BGM when AdWrapper.IsShowingRetunTop is set; otherwise
 * it waits for AudioManager to exist and then syncs sound. Both paths end by running the daily
 * bonus. PreferenceManager holds the persisted sound and haptic flags that the handlers flip and
 * that ConfigureSound reads.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UniRx;

using Belravio;
using Belravio.Audio;

namespace fill
{
	/// <summary>
	/// メイン画面のUIのコントローラ
	/// 
	/// メインシーン直下に配置
	/// </summary>
	public class MainGUIController : MonoBehaviour
	{
		#region SerializedField
		[SerializeField]
		GameObject objImageSoundOn;

		[SerializeField]
		GameObject objImageSoundOff;

		[SerializeField]
		Button buttonSound;

		[SerializeField]
		Button buttonLeaderboard;

		[SerializeField]
		ToggleButton buttonHapticFeedback;

		[SerializeField]
		Button buttonShop;

		[SerializeField]
		Button buttonShare;
		#endregion // SerializedField

		IEnumerator Start()
		{
			// サウンドのON/OFF
			buttonSound.OnClickAsObservable().Subscribe(_ => {
				MainGUIController.PlaySoundEffectSafe(SE.se_select);
				// Flips the stored flag, then re-applies it through ConfigureSound, which updates
				// both icons and the manager's mute state.
				PreferenceManager.EnableSound = !PreferenceManager.EnableSound;
				ConfigureSound();
			});

			// ハプティックフィードバックをサポートしていない場合はリーダーボードを表示する
			var isSupportHapticFeedback = Haptic.HapticPlugin.IsSupported();
			// Exactly one of these two buttons becomes visible, and only the visible one gets a
			// click handler below.
			buttonLeaderboard.SetActive(!isSupportHapticFeedback);

			// ハプティックフィードバックをサポートしている場合はボタンを表示する
			buttonHapticFeedback.SetActive(isSupportHapticFeedback);

			if (isSupportHapticFeedback)
			{
				// 保存された設定に合わせた見た目で始める
				if (!PreferenceManager.EnableHapticFeedback) { buttonHapticFeedback.ToggleState(); }
				// OnClickで効果音の再生とハプティックフィードバックのON/OFF・文字色切替を行う
				buttonHapticFeedback.OnClickAsObservable().Subscribe(_ => {
					MainGUIController.PlaySoundEffectSafe(SE.se_select);
					PreferenceManager.EnableHapticFeedback = !PreferenceManager.EnableHapticFeedback;
					// 有効ならば、通常色・そうでなければ反転色
					if (PreferenceManager.EnableHapticFeedback)
					{
						buttonHapticFeedback.NormalState();
					}
					else
					{
						buttonHapticFeedback.ToggleState();
					}
				});
			}
			else
			{
				// リーダーボード呼び出し
				buttonLeaderboard.OnClickAsObservable().Subscribe(_ => {
					MainGUIController.PlaySoundEffectSafe(SE.se_select);
					LeaderboardAchievementManager.ShowLeaderboard();
				});
			}

			buttonShop.OnClickAsObservable().Subscribe(_ => {
				MainGUIController.PlaySoundEffectSafe(SE.se_select);
				DialogManager.Instance.ShowShopDialog();
			});

			// シェアボタン押下時にシェアダイアログを表示する.
			buttonShare.OnClickAsObservable().Subscribe(_ => {
				MainGUIController.PlaySoundEffectSafe(SE.se_select);

				var text = TextManager.Instance.GetText(TextData.top_share_message);
				var url = "https://social.example/app/status/1/photo/1";
				NativePlugin.PostShare(text, url);
			});

			// リターンの場合はBGMの再生を止める
			if (AdWrapper.IsShowingRetunTop)
			{
				AudioManager.Instance.PauseBGM();
			}
			else
			{
				// AudioManager.Instance may not exist yet, so the coroutine yields one frame at a
				// time until it does. Without this wait, ConfigureSound would skip setting the
				// mute state and starting BGM.
				while (AudioManager.Instance == null)
				{
					yield return null;
				}
				ConfigureSound();
			}
			// Runs on both branches. In the non-return branch it runs after the wait, so a missing
			// AudioManager also delays the daily bonus.
			DailyBonusCommand.Execute();
		}

		/// <summary>
		/// スタートボタン押下
		/// </summary>
		public void OnClickStart()
		{
			// 先に再生しないと、SEのPlayのあと、すぐシーン切り替えをかけたときにキャンセルされるとかそんな現象が起きるのでとりあえずこれで回避
			MainGUIController.PlaySoundEffectSafe(SE.se_select);

			SceneManager.LoadScene("LevelSelect");
		}

		/// <summary>
		/// 安全にSEを再生する.AudioManagerが存在しない場合は何もしない.
		/// </summary>
		/// <param name="se">再生するSE.</param>
		private static void PlaySoundEffectSafe(SE se)
		{
			// A null AudioManager makes this a no-op, so button handlers do not fail when audio is
			// not set up.
			var man = AudioManager.Instance;
			if (man == null) { return; }
			man.PlaySE(se);
		}

		/// <summary>
		/// サウンドの状態に応じてテクスチャを切り替える。
		/// </summary>
		private void ConfigureSound()
		{
			objImageSoundOn.SetActive( PreferenceManager.EnableSound);
			objImageSoundOff.SetActive(!PreferenceManager.EnableSound);

			var man = AudioManager.Instance;
			if (man == null) { return; }
			man.Mute = !PreferenceManager.EnableSound;
			// BGM starts only when sound is enabled; with sound off, the manager stays muted and
			// no play call is made.
			if (!man.Mute)
			{
				man.PlayBGM(BGM.bgm_top);
			}
		}
	}
}
