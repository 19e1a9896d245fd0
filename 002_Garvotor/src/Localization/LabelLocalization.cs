/*
 * Localizes the text of a TextMeshPro or UI Text label from its key, applying {name} replacements.
 * It re-renders whenever the manager's language changes. Start renders once unless Refresh already
 * ran, and OnDestroy unsubscribes from the language event.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.Localization
{
	public class LabelLocalization : MonoBehaviour
	{
		public string key;

		private bool ignoreLocalization;
		private Dictionary<string, object> replacements;
		private bool rendered;

		public bool IgnoreLocalization
		{
			get { return ignoreLocalization; }
			set { ignoreLocalization = value; }
		}

		private void Start()
		{
			LocalizationManager.Instance.LanguageChanged += OnLanguageChanged;
			if (!rendered) Refresh(replacements);
		}

		private void OnDestroy()
		{
			if (LocalizationManager.IsAvailable())
			{
				LocalizationManager.Instance.LanguageChanged -= OnLanguageChanged;
			}
		}

		private void OnLanguageChanged(object sender, LanguageChangedEventArgs args)
		{
			Refresh(replacements);
		}

		public void Refresh(Dictionary<string, object> newReplacements)
		{
			replacements = newReplacements;
			// Replacements are kept even when rendering is skipped, so a later language change
			// uses the latest ones.
			if (ignoreLocalization || string.IsNullOrEmpty(key)) return;
			rendered = true;
			LocalizationManager manager = LocalizationManager.Instance;
			// Replacements apply to the key and then to the looked-up text: with text "Hi {who}"
			// and who set to 5 the label shows "Hi 5"; a missing key is shown as is.
			string tid = Replace(key, replacements);
			string text = manager.ContainKey(tid) ? manager.GetText(tid) : tid;
			SetText(Replace(text, replacements));
		}

		private void SetText(string text)
		{
			TMP_Text tmp = GetComponent<TMP_Text>();
			if (tmp != null)
			{
				tmp.text = text;
				return;
			}
			Text label = GetComponent<Text>();
			if (label != null)
			{
				label.text = text;
			}
		}

		private static string Replace(string text, Dictionary<string, object> replacements)
		{
			if (replacements == null) return text;
			foreach (KeyValuePair<string, object> pair in replacements)
			{
				text = text.Replace("{" + pair.Key + "}", pair.Value == null ? string.Empty : pair.Value.ToString());
			}
			return text;
		}
	}
}
