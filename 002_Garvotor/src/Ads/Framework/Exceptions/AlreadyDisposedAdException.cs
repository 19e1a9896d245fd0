/*
 * Message-less exception; only its type identifies the error to catchers.
 */
using System;

namespace Garvotor.Ads.Framework.Exceptions
{
	public class AlreadyDisposedAdException: Exception
	{
		public AlreadyDisposedAdException()
		{}
	}
}
