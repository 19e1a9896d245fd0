/*
 * Bundles optional callbacks for an ad's close, leave-application and reward events. Each On
 * method invokes its callback only when one was supplied, so callers may pass just the ones they
 * need and leave the rest null.
 */
using System;
using Garvotor.Ads.Formats;

namespace Garvotor.Ads.Framework
{
	public class AdEvents
	{
		private readonly Action onClose;
		private readonly Action onLeavingApplication;
		private readonly Action<RewardedVideoReward> onReward;

		public AdEvents(Action onClose = null, Action onLeavingApplication = null, Action<RewardedVideoReward> onReward = null)
		{
			this.onClose = onClose;
			this.onLeavingApplication = onLeavingApplication;
			this.onReward = onReward;
		}

		public void OnClose()
		{
			if (onClose != null)
				onClose();
		}

		public void OnLeavingApplication()
		{
			if (onLeavingApplication != null)
				onLeavingApplication();
		}

		public void OnReward(RewardedVideoReward reward)
		{
			if (onReward != null)
				onReward(reward);
		}
	}
}
