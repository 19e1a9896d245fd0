/*
 * Supplies item views for the container by cloning a prefab, and removes a view by destroying its
 * whole GameObject.
 */
using UnityEngine;

namespace Garvotor.UI
{
	public class ItemsContainerFromPrefabUI<ItemT, ItemUIT> : ItemsContainerUI<ItemT, ItemUIT> where ItemUIT : ItemUI<ItemT>
	{
		public ItemUIT uiItemPrefab;

		protected override ItemUIT BuildUIForItem (ItemT item)
		{
			// Cloning the prefab's GameObject copies its whole hierarchy, and the view component
			// is then fetched from the clone.
			GameObject go = (GameObject)(Object.Instantiate (uiItemPrefab.gameObject));
			ItemUIT uiItem = go.GetComponent<ItemUIT> ();
			return uiItem;
		}

		protected override void DestroyUIItem (ItemUIT uiItem)
		{
			Destroy (uiItem.gameObject);
		}
	}
}
