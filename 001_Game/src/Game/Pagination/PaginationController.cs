/*
 * Holds mutable pagination state: a last-page flag and a next-page token.
 */
using Garvotor.Utils;
using Game.Utils;

namespace Game.Pagination
{
	public class PaginationController
	{
		public bool IsLast { get; set; }
		public string NextToken { get; set; }
	}
}
