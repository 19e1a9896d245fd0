/*
 * Time-based expiry check: an ad counts as expired once strictly more than expiresInSeconds have
 * passed since createdAt.
 */
using System;

namespace Garvotor.Ads.Utils
{
	public class AdExpirationInSeconds: IAdExpiration
	{
		private DateTime createdAt;

		private int expiresInSeconds;

		public AdExpirationInSeconds(DateTime createdAt, int expiresInSeconds)
		{
			this.createdAt = createdAt;
			this.expiresInSeconds = expiresInSeconds;
		}

		public bool IsExpired()
		{
			// Compared against UtcNow, so createdAt must be UTC. For example, an ad created 30
			// seconds ago with expiresInSeconds 30 is not yet expired.
			return (DateTime.UtcNow - createdAt).TotalSeconds > expiresInSeconds;
		}
	}
}
