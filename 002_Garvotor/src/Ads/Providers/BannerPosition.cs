/*
 * Screen anchor positions a banner can be placed at.
 */
namespace Garvotor.Ads.Providers
{
	public enum BannerPosition
	{
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		Center
	}
}
