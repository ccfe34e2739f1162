using Belravio.Audio;
using UnityEngine;

namespace Belravio
{
	/// <summary>
	/// Plays AudioConfig's clips, indexed by the BGM and SE values, through two AudioSources on an
	/// object kept across scene loads.
	/// </summary>
	public class AudioManager : SimpleManagerBase<AudioManager>
	{
		private AudioConfig config;
		private AudioSource bgmSource;
		private AudioSource seSource;

		protected override void init ()
		{
			config = AudioConfig.Instance;
			var go = new GameObject ("~AudioManager");
			Object.DontDestroyOnLoad (go);
			if (config.CreateAudioListener) {
				go.AddComponent<AudioListener> ();
			}
			bgmSource = go.AddComponent<AudioSource> ();
			bgmSource.loop = true;
			seSource = go.AddComponent<AudioSource> ();
		}

		public bool Mute
		{
			get { return bgmSource.mute; }
			set {
				bgmSource.mute = value;
				seSource.mute = value;
			}
		}

		/// <summary>
		/// The BGM already playing goes on rather than restarting.
		/// </summary>
		public void PlayBGM (BGM bgm)
		{
			var clip = config.BGM.AudioList [(int)bgm];
			if (bgmSource.clip == clip && bgmSource.isPlaying) {
				return;
			}
			bgmSource.clip = clip;
			bgmSource.Play ();
		}

		public void StopBGM ()
		{
			bgmSource.Stop ();
		}

		public void PauseBGM ()
		{
			bgmSource.Pause ();
		}

		public void PlaySE (SE se)
		{
			seSource.PlayOneShot (config.SE.AudioList [(int)se]);
		}
	}
}
