/*
 * Sorts in place by moving each item to its sorted index rather than rebuilding the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTro.Framework;

namespace QuaviTro.WebBandit.Common
{
    public class SortableObservableCollection<T> : ObservableRangeCollection<T>
	{
		public void Sort<TKey>(Func<T, TKey> keySelector)
		{
			InternalSort(Items.OrderBy(keySelector));
		}

		public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
		{
			InternalSort(Items.OrderBy(keySelector, comparer));
		}

		private void InternalSort(IEnumerable<T> sortedItems)
		{
			var sortedItemsList = sortedItems.ToList();

			foreach (var item in sortedItemsList)
			{
				// For [c,a,b], a moves 1→0 giving [a,c,b], then b moves 2→1 giving [a,b,c], and c
				// stays where it is.
				Move(IndexOf(item), sortedItemsList.IndexOf(item));
			}
		}
	}
}
