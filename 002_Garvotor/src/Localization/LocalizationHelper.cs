/*
 * Refreshes every LabelLocalization under a root object with the same replacements.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvotor.Localization
{
	public static class LocalizationHelper
	{
		public static LabelLocalization[] RefreshTemplateLabels(GameObject root, Dictionary<string, object> replacements)
		{
			// The true argument includes inactive children, so hidden labels are refreshed too.
			return RefreshTemplateLabels(root.GetComponentsInChildren<LabelLocalization>(true), replacements);
		}

		public static LabelLocalization[] RefreshTemplateLabels(LabelLocalization[] labels, Dictionary<string, object> replacements)
		{
			foreach (LabelLocalization label in labels)
			{
				label.Refresh(replacements);
			}
			return labels;
		}

		/// <summary>
		/// Does the same as RefreshTemplateLabels on a root but returns nothing.
		/// </summary>
		public static void RefreshDynamicLabels(GameObject root, Dictionary<string, object> replacements)
		{
			RefreshTemplateLabels(root, replacements);
		}
	}
}
