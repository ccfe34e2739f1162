/*
 * Declares ad categories, banner sizes and the interface for a manager module that handles banner,
 * interstitial and rewarded video ads, each operation keyed by an AdCategory. Each ad kind has its
 * own initialize, load and show methods, plus a listener getter and, for interstitial and rewarded
 * ads, a loaded check; optional callbacks receive the category and a bool.
 */
using UnityEngine;

namespace Belravio
{
    public enum AdCategory
    {
        Boot,
        Resume,
        ReturnTop,
        Reward,
        NextGame,
        Banner,
        AllInterstitial,
    }
    public enum BannerAdSize
    {
        Size_320x50,
        Size_320x100,
        Size_300x250,
        Size_SmartBanner,
    }

    public interface AdModule : ManagerModule, CallbackObject
    {
        void    InitializeBannerAd( AdCategory category, BannerAdSize adSize );
        void    LoadBannerAd( AdCategory category, System.Action<AdCategory, bool> callback = null );
        void    ShowBannerAd( AdCategory category );
        void    HideBannerAd( AdCategory category );
        AdListener  GetBannerAdListener( AdCategory category );
        /// <summary>
        /// Two overloads place a banner either at a preset BannerAdPosition or at explicit integer
        /// x and y values.
        /// </summary>
        void    SetBannerAdPosition( AdCategory category, BannerAdPosition position );
        void    SetBannerAdPosition( AdCategory category, int x, int y );

        void    InitializeInterstitialAd( AdCategory category );
        void    LoadInterstitialAd( AdCategory category, System.Action<AdCategory, bool> callback = null );
        void    ShowInterstitialAd( AdCategory category, System.Action<AdCategory, bool> callback = null );
        AdListener GetInterstitialAdListener( AdCategory category );
        bool    IsInterstitialAdLoaded( AdCategory category );

        void    InitializeRewarBasedVideoAd( AdCategory category );
        void    LoadRewardBasedVideoAd( AdCategory category, System.Action<AdCategory, bool> callback = null );
        /// <summary>
        /// Unlike the other callbacks, this one takes a second bool after the category.
        /// </summary>
        void    ShowRewardBasedVideoAd( AdCategory category, System.Action<AdCategory, bool, bool> callback = null );
        VideoAdListener GetRewardBasedVideoAdListener( AdCategory category );
        bool    IsRewardBasedVideoAdLoaded( AdCategory category );

        /// <summary>
        /// Because of params, several ad types or categories can be disabled in one call; EnableAds
        /// takes the same two argument forms.
        /// </summary>
        void    DisableAds( params AdType[] adTypes );
        void    DisableAds( params AdCategory[] adCategories );
        void    EnableAds( params AdType[] adTypes );
        void    EnableAds( params AdCategory[] adCategories );
    }
}
