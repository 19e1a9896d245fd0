/*
 * Holds one page of results: its items, the token for requesting the next page, and whether it is
 * the last page.
 */
using System.Collections.Generic;

namespace Game.Pagination
{
    public class Page<T>
    {
        public readonly List<T> Items;
        public readonly string NextToken;
        public readonly bool IsLast;

        public Page(List<T> items, string nextToken, bool isLast)
        {
            Items = items;
            IsLast = isLast;
            NextToken = nextToken;
        }

        /// <summary>
        /// Counts only this page's items and needs Items to be non-null.
        /// </summary>
        public int GetTotalItems()
        {
            return Items.Count;
        }
    }
}
