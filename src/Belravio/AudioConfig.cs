/*
 * Settings asset loaded lazily from Resources under the name AudioConfig. It holds clip arrays for
 * background music and sound effects, plus a flag for creating an AudioListener. If the asset is
 * missing, Instance stays null and each access retries the load.
 */
using UnityEngine;

namespace Belravio
{
	public class AudioConfig : ScriptableObject
	{
		#region Singleton
		static AudioConfig _instance;
		public static AudioConfig Instance
		{
			get
			{
				if (_instance == null)
				{
					// Resources以下からリソースをロードするように設定する
					_instance = Resources.Load<AudioConfig>("AudioConfig");
				}
				return _instance;
			}
		}
		#endregion

		/// <summary>
		/// BGMのリストおよびキー名
		/// </summary>
		public AudioListConfig BGM;
		/// <summary>
		/// SEのリストおよびキー名
		/// </summary>
		public AudioListConfig SE;
		/// <summary>
		/// AudioListenerをデフォルトで生成するか
		/// </summary>
		public bool CreateAudioListener = true;

		[System.Serializable]
		public class AudioListConfig
		{
			public AudioClip[] AudioList;
		}
	}
}
