/*
 * Parameterless exception carrying no message; its type alone signals the condition.
 */
using System;

namespace Garvotor.Ads.Framework.Exceptions
{
	public class AlreadyRequestingException: Exception
	{
		public AlreadyRequestingException()
		{}
	}
}
