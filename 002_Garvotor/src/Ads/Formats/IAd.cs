/*
 * Common ad contract: expiry check, showing, and close and leave-app streams.
 */
using System;
using UniRx;

namespace Garvotor.Ads.Formats
{
	public interface IAd : IDisposable
	{
		bool IsExpired();

		void Show();

		IObservable<Unit> OnClose { get; }

		IObservable<Unit> OnLeavingApplication { get; }
	}
}
