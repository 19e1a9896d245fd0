/*
 * Singleton that loads all translations from one semicolon-separated text asset and keeps a table
 * of upper-cased keys for each language. At startup it picks the current language from the saved
 * choice, the system language or the first language in the file. Lookups read the current
 * language's table. Changing CurrentLanguage saves the choice and raises LanguageChanged, which
 * labels listen to.
 */
using System;
using System.Collections.Generic;
using Game.Localization;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Garvotor.Localization
{
	public class LocalizationManager : MonoBehaviourSingleton<LocalizationManager>
	{
		public enum Language
		{
			ca,
			cn,
			zh,
			da,
			de,
			el,
			en,
			es,
			fi,
			fr,
			it,
			ja,
			ko,
			nb,
			nl,
			pt,
			ru,
			sv,
			tr
		}

		public const string TEXTS_PATH = "tids/texts";
		private const string LANGUAGE_KEY = "LocalizationManager.Language";
		private const string PARAM_START = "@%";
		/// <summary>
		/// Two-character sequence in the file that Parse turns into a real newline.
		/// </summary>
		private const string CUSTOM_LINEBREAK = "/n";
		private static readonly char[] LINE_SEPARATOR = { '\n', '\r' };
		private static readonly char[] FIELD_SEPARATOR = { ';' };

		private static readonly Dictionary<Language, string> localizedNames = new Dictionary<Language, string>
		{
			{ Language.ca, "Català" },
			{ Language.cn, "简体中文" },
			{ Language.zh, "繁體中文" },
			{ Language.da, "Dansk" },
			{ Language.de, "Deutsch" },
			{ Language.el, "Ελληνικά" },
			{ Language.en, "English" },
			{ Language.es, "Español" },
			{ Language.fi, "Suomi" },
			{ Language.fr, "Français" },
			{ Language.it, "Italiano" },
			{ Language.ja, "日本語" },
			{ Language.ko, "한국어" },
			{ Language.nb, "Norsk" },
			{ Language.nl, "Nederlands" },
			{ Language.pt, "Português" },
			{ Language.ru, "Русский" },
			{ Language.sv, "Svenska" },
			{ Language.tr, "Türkçe" }
		};

		public event EventHandler<LanguageChangedEventArgs> LanguageChanged;

		private readonly Dictionary<Language, Dictionary<string, string>> texts = new Dictionary<Language, Dictionary<string, string>>();
		private Language currentLanguage = Language.en;

		public List<Language> AvailableLanguages { get; private set; }

		public Language CurrentLanguage
		{
			get { return currentLanguage; }
			set
			{
				// Setting the same language returns early, so nothing is saved and no event fires.
				if (value == currentLanguage) return;
				currentLanguage = value;
				PlayerPrefs.SetString(LANGUAGE_KEY, value.ToString());
				PlayerPrefs.Save();
				if (LanguageChanged != null)
				{
					LanguageChanged(this, new LanguageChangedEventArgs(value));
				}
			}
		}

		protected override void Initialize()
		{
			AvailableLanguages = new List<Language>();
			TextAsset file = AssetsManager.Load<TextAsset>(TEXTS_PATH);
			if (file == null)
			{
				Debug.LogErrorFormat("LocalizationManager: no texts at {0}", TEXTS_PATH);
			}
			else
			{
				Parse(file.text);
			}
			Language saved;
			// Enum.TryParse is case-sensitive, and the saved language must also have a column in
			// the file; startup writes currentLanguage directly, so it neither saves nor raises
			// LanguageChanged.
			if (Enum.TryParse(PlayerPrefs.GetString(LANGUAGE_KEY, string.Empty), out saved) && texts.ContainsKey(saved))
			{
				currentLanguage = saved;
			}
			else
			{
				Language system = GetSystemLanguage();
				// With an empty or missing file the system language is used, since there is no
				// first language to fall back to.
				currentLanguage = texts.ContainsKey(system) || AvailableLanguages.Count == 0 ? system : AvailableLanguages[0];
			}
		}

		private void Parse(string contents)
		{
			// Splitting on both CR and LF with empty entries removed handles CRLF files and drops
			// blank lines.
			string[] lines = contents.Split(LINE_SEPARATOR, StringSplitOptions.RemoveEmptyEntries);
			if (lines.Length == 0) return;
			string[] header = lines[0].Split(FIELD_SEPARATOR);
			Language?[] columns = new Language?[header.Length];
			// Column 0 holds keys; header cells that are not language names leave a null column
			// whose values are skipped.
			for (int i = 1; i < header.Length; i++)
			{
				Language language;
				if (Enum.TryParse(header[i].Trim(), out language))
				{
					columns[i] = language;
					texts[language] = new Dictionary<string, string>();
					AvailableLanguages.Add(language);
				}
			}
			for (int l = 1; l < lines.Length; l++)
			{
				string[] fields = lines[l].Split(FIELD_SEPARATOR);
				// Header key;en;es and line hello;Hi;Hola give texts[en][HELLO] = Hi and
				// texts[es][HELLO] = Hola; a repeated key keeps the last row's value.
				string key = fields[0].Trim().ToUpperInvariant();
				if (key.Length == 0) continue;
				for (int i = 1; i < fields.Length && i < columns.Length; i++)
				{
					// Empty cells are skipped, so a missing translation leaves the key absent for
					// that language.
					if (columns[i] == null || fields[i].Length == 0) continue;
					texts[columns[i].Value][key] = fields[i].Trim().Replace(CUSTOM_LINEBREAK, "\n");
				}
			}
		}

		public bool ContainKey(string key)
		{
			Dictionary<string, string> table;
			return key != null && texts.TryGetValue(currentLanguage, out table) && table.ContainsKey(key.ToUpperInvariant());
		}

		public string GetText(string key)
		{
			Dictionary<string, string> table;
			string text;
			// Keys match case-insensitively because both stored and requested keys are
			// upper-cased; a miss logs a warning and returns the key itself.
			if (key != null && texts.TryGetValue(currentLanguage, out table) && table.TryGetValue(key.ToUpperInvariant(), out text))
			{
				return text;
			}
			Debug.LogWarningFormat("LocalizationManager: no text {0} in {1}", key, currentLanguage);
			return key;
		}

		public string GetText(string key, params string[] args)
		{
			string text = GetText(key);
			if (args == null) return text;
			// Replaces from the highest index down so @%1 does not eat the start of @%10: with ten
			// args, @%10 is replaced before @%1.
			for (int i = args.Length; i >= 1; i--)
			{
				text = text.Replace(PARAM_START + i, args[i - 1]);
			}
			return text;
		}

		public Language GetSystemLanguage()
		{
			return SystemLanguageHelper.Get2LetterISOCodeFromSystemLanguage(Application.systemLanguage, Language.en);
		}

		public static string GetLanguageLocalizedName(Language language)
		{
			return localizedNames[language];
		}

		public static Language GetLanguageByLocalizedName(string name)
		{
			foreach (KeyValuePair<Language, string> pair in localizedNames)
			{
				if (pair.Value == name) return pair.Key;
			}
			return Language.en;
		}
	}
}
