/*
 * The three ad formats: banner, interstitial and rewarded video.
 */
namespace Garvotor.Ads.Providers
{
	public enum Format
	{
		Banner,
		Interstitial,
		RewardedVideo
	}
}
