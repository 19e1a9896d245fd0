/*
 * A type with exactly one instance, for results carrying no content.
 */
namespace Garvotor.Utils
{
	public sealed class Void
	{
		public static readonly Void Instance = new Void();

		private Void()
		{
		}
	}
}
