/*
 * Empty-message wrapper whose details live entirely in its InnerException.
 */
using System;

namespace Garvotor.Ads.Framework.Exceptions
{
	public class ShowFailedException: Exception
	{
		public ShowFailedException(Exception innerException): base(string.Empty,innerException)
		{}
	}
}
