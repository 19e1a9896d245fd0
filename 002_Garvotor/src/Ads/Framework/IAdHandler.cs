/*
 * Request, loaded-check and show operations shared by the ad handlers.
 */
namespace Garvotor.Ads.Framework
{
	public interface IAdHandler
	{
		void Request(Placement placement);

		bool IsLoaded();

		bool Show(AdEvents events);
	}
}
