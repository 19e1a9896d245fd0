/*
 * Parameterless exception with no message; only its type carries meaning.
 */
using System;

namespace Garvotor.Ads.Framework.Exceptions
{
	public class UnavailableAdException: Exception
	{
		public UnavailableAdException()
		{}
	}
}
