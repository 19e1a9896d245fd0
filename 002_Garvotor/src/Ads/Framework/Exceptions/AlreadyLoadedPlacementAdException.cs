/*
 * Exception with no message or data; catchers distinguish it by type.
 */
using System;

namespace Garvotor.Ads.Framework.Exceptions
{
	public class AlreadyLoadedPlacementAdException: Exception
	{
		public AlreadyLoadedPlacementAdException()
		{}
	}
}
