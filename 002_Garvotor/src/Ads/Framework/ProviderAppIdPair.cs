/*
 * Pairs an ads provider with the app id it is initialized with.
 */
using Garvotor.Ads.Providers;

namespace Garvotor.Ads.Framework
{
	public class ProviderAppIdPair
	{
		public ProviderAppIdPair(IAdsProvider provider, string appId)
		{
			Provider = provider;
			AppId = appId;
		}

		public IAdsProvider Provider { get; private set; }

		public string AppId { get; private set; }
	}
}
