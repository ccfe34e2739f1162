/*
 * Single settings asset, loaded from Resources, that groups settings for ads, attribution, push
 * notifications, remote config, in-app purchases and privacy consent into serializable nested
 * classes edited in the Unity inspector. Callers reach it through the lazily loaded Instance. The
 * field initializers below only give defaults to newly created entries; the values saved in the
 * asset take precedence.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belravio
{
	/// <summary>
	/// アプリ全体で使用する設定をまとめたコンフィグ。
	/// 開発者はパラメータ名を追加し、型を定義し、マネージャークラスにてデフォルト値を入れて下さい。
	/// </summary>
	public class AppConfig : ScriptableObject
	{
		#region Singleton
		static AppConfig _instance;
		public static AppConfig Instance
		{
			get
			{
				// Resources.Load returns null when no asset named AppConfig sits under a Resources
				// folder. The cache then stays null, so every later access retries the load and
				// callers must be ready for a null Instance.
				if (_instance == null)
				{
					// Resources以下からリソースをロードするように設定する
					_instance = Resources.Load<AppConfig>("AppConfig");
				}
				return _instance;
			}
		}
		#endregion

		public AdManagerConfig AdManager;
		public AppsFlyerConfig AppsFlyer;
		public OneSignalConfig OneSignal;
		public FirebaseRemoteConfigConfig FirebaseRemoteConfig;
		public UnityIAPConfig UnityIAP;
		public PrivacySettingConfig PrivacySetting;

		#region Config
		/// <summary>
		/// AudioMute defaults to true, and the resume interstitial block defaults to disabled, with
		/// a 30-second minimum gap and a 0.7-second minimum splash.
		/// </summary>
		[System.Serializable]
		public class AdManagerConfig
		{
			/// <summary>
			/// 広告に音楽を適用させるか
			/// </summary>
			public bool AudioMute = true;
			/// <summary>
			/// アプリ再開時の広告表示の設定
			/// </summary>
			public InterstitialAdOnResumeConfig InterstitialAdOnResume;
		}

		[System.Serializable]
		public class InterstitialAdOnResumeConfig
		{
			/// <summary>
			/// アプリ再開時の広告表示を有効にするならtrue
			/// </summary>
			public bool Enable = false;
			/// <summary>
			/// ロードする広告のカテゴリ
			/// </summary>
			public string Category;
			/// <summary>
			/// 広告間の最低経過時間
			/// </summary>
			public float MinIntervalTimeSec = 30f;
			/// <summary>
			/// アプリ再開後のロード中のスプラッシュ表示演出の最低表示時間
			/// </summary>
			public float LoadingTimeSec = 0.7f;
		}

		[System.Serializable]
		public class AppsFlyerConfig
		{
			/// <summary>
			/// 開発キー
			/// </summary>
			public string DevKey;
			/// <summary>
			/// iOS用アプリID
			/// </summary>
			public string IOSAppID;
		}

		[System.Serializable]
		public class OneSignalConfig
		{
			public OneSignalConfigiOS IOS;
			public OneSignalConfigAndroid Android;
		}

		[System.Serializable]
		public class OneSignalConfigiOS
		{
			/// <summary>
			/// OneSignalのアプリケーションID
			/// </summary>
			public string AppID;
		}

		[System.Serializable]
		public class OneSignalConfigAndroid
		{
			/// <summary>
			/// OneSignalのアプリケーションID
			/// </summary>
			public string AppID;
			/// <summary>
			/// Google Cloud Platformのプロジェクト番号
			/// </summary>
			public string GoogleProjectNumber;
		}

		/// <summary>
		/// CacheExpirationSec defaults to 86400 seconds, which is one day, and the dev variant
		/// defaults to 300 seconds, which is five minutes.
		/// </summary>
		[System.Serializable]
		public class FirebaseRemoteConfigConfig
		{
			/// <summary>
			/// リモート値のキャッシュを使用可能とする時間。
			/// </summary>
			public long CacheExpirationSec = 86400;
			/// <summary>
			/// 開発環境でのリモート値のキャッシュを使用可能とする時間。
			/// </summary>
			public long CacheExpirationSecDev = 300;
		}

		[System.Serializable]
		public class UnityIAPConfig
		{
			/// <summary>
			/// HideInInspector only hides the field from the inspector; Unity still serializes its
			/// value with the asset.
			/// </summary>
			[HideInInspector]
			public string CallbackClassName;
			public List<IAPProductConfig> Products;
		}

		[System.Serializable]
		public class IAPProductConfig
		{
			public string Name;
			public string ProductId;
			public IAPProductType ProductType;
		}

		[System.Serializable]
		public class PrivacySettingConfig
		{
			/// <summary>
			/// PrivacyJson below uses JsonUtility to serialize this object's serializable fields,
			/// GDPREnabled and PrivacyTypeSettingList, and builds a new string on every read.
			/// </summary>
			public bool GDPREnabled;
			public List<PrivacyTypeSetting> PrivacyTypeSettingList;

			/// <summary>
			/// These settings as JSON, for the native consent dialog.
			/// </summary>
			public string PrivacyJson { get { return JsonUtility.ToJson (this); } }
		}

		[System.Serializable]
		public class PrivacyTypeSetting
		{
			public PrivacyType PrivacyType;
			public List<string> PrivacyControllerClassNames;
		}
		#endregion
	}
}
