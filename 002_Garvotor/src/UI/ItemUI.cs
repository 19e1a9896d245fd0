/*
 * Base view component that stores the data item it shows when Init is called, then lets each
 * subclass refresh itself in OnInit.
 */
using UnityEngine;

namespace Garvotor.UI
{
	public abstract class ItemUI<T> : MonoBehaviour
	{
        protected T item;

        public T Item
        {
            get {
                return item;
            }
        }

		public void Init (T item)
		{
			this.item = item;
			OnInit ();
		}

		protected abstract void OnInit ();
	}
}
