/*
 * Names the three ad kinds and the two banner placements.
 */
namespace Belravio
{
	public enum AdType
	{
		BannerView,
		Interstitial,
		RewardBasedVideo,
	}

	public enum BannerAdPosition
	{
		Top,
		Bottom,
	}
}
