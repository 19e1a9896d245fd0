/*
 * Banner ad that can also be hidden after being shown.
 */
namespace Garvotor.Ads.Formats
{
	public interface IBanner : IAd
	{
		void Hide();
	}
}
