/*
 * Named banner size presets a provider may be asked for.
 */
namespace Garvotor.Ads.Providers
{
	public enum BannerSize
	{
		Banner,
		IABBanner,
		Leaderboard,
		MediumRectangle,
		SmartBanner
	}
}
