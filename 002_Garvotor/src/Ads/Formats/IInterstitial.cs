/*
 * Interstitial ad type; adds no members to the common ad contract.
 */
namespace Garvotor.Ads.Formats
{
	public interface IInterstitial : IAd
	{
	}
}
