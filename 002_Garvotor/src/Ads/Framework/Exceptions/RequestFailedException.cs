/*
 * Wraps an inner exception with an empty message; details come from InnerException.
 */
using System;

namespace Garvotor.Ads.Framework.Exceptions
{
	public class RequestFailedException: Exception
	{
		public RequestFailedException(Exception innerException): base(string.Empty,innerException)
		{}
	}
}
