/*
 * Rebuilds the item views on each SetItems call. Old views go through DestroyUIItem first. Each
 * item then gets a view from BuildUIForItem, is parented under container, or under this object
 * when container is unset, and is initialized.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.UI
{
	public abstract class ItemsContainerUI<TItem, TItemUI> : MonoBehaviour where TItemUI : ItemUI<TItem>
	{
		public Transform container;

		private readonly List<TItemUI> uiItems = new List<TItemUI>();

		public void SetItems(IEnumerable<TItem> items)
		{
			foreach (TItemUI uiItem in uiItems)
			{
				DestroyUIItem(uiItem);
			}
			uiItems.Clear();
			foreach (TItem item in items)
			{
				TItemUI uiItem = BuildUIForItem(item);
				// worldPositionStays false keeps the view's local layout values instead of
				// preserving its world placement.
				uiItem.transform.SetParent(container != null ? container : transform, false);
				uiItem.Init(item);
				uiItems.Add(uiItem);
			}
		}

		protected abstract TItemUI BuildUIForItem(TItem item);

		protected abstract void DestroyUIItem(TItemUI uiItem);
	}
}
