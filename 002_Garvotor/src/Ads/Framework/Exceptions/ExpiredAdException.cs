/*
 * Message-less exception type; callers react to its type, not text.
 */
using System;

namespace Garvotor.Ads.Framework.Exceptions
{
	public class ExpiredAdException: Exception
	{
		public ExpiredAdException()
		{}
	}
}
