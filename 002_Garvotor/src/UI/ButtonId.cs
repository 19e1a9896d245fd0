/*
 * Names a button: a non-empty runtime Id overrides the serialized componentId.
 */
using UnityEngine;

namespace Garvotor.UI
{
	public class ButtonId : MonoBehaviour
	{
		public string componentId;
		private string id;

		public string ComponentId
		{
			get { return componentId; }
		}

		public string Id
		{
			get { return string.IsNullOrEmpty(id) ? componentId : id; }
			set { id = value; }
		}
	}
}
