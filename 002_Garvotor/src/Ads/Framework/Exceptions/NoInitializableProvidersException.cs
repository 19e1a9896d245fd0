/*
 * Emitted by AdsService when no provider matched any configured mediator.
 */
using System;

namespace Garvotor.Ads.Framework.Exceptions
{
	public class NoInitializableProvidersException: Exception
	{
		public NoInitializableProvidersException()
		{}
	}
}
