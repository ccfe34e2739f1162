/// <summary>
/// Holds the ad unit IDs for the banner, interstitial (Next) and reward ads. Each is a
/// PlatformDependValue built from an Android value followed by an iOS value. Only the interstitial
/// entry passes a third value, which its inline comment marks for debug runs in the emulator.
/// </summary>
public static class AdConstant
{
    // --- Banner ---

    public static readonly PlatformDependValue<string> BannerId = new
        PlatformDependValue<string>("YOUR_ANDROID_BANNER_AD_UNIT_ID"  // Android
                                  , "YOUR_IOS_BANNER_AD_UNIT_ID" // iOS
            );

    // --- Next ---

    public static readonly PlatformDependValue<string> NextId = new
        PlatformDependValue<string>("YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID" // Android
                                  , "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID" // iOS
                                  , "YOUR_DEBUG_INTERSTITIAL_AD_UNIT_ID" // Debug/run use this adId in the emulator.
            );

    // --- Reward ---

    public static readonly PlatformDependValue<string> RewardId = new
        PlatformDependValue<string>("YOUR_ANDROID_REWARD_AD_UNIT_ID" // Android
                                  , "YOUR_IOS_REWARD_AD_UNIT_ID" // iOS
            );
}
