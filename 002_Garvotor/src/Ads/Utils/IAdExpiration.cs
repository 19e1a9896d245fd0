/*
 * Anything that can report whether it has expired.
 */
namespace Garvotor.Ads.Utils
{
	public interface IAdExpiration
	{
		bool IsExpired();
	}
}
