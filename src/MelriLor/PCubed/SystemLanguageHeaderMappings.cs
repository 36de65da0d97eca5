/*
 * Turns a Unity SystemLanguage into a region-qualified language tag through a fixed table of
 * eleven entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.PCubed
{
	/// <summary>
	/// The Accept-Language value sent to the server for the device language; English when not listed.
	/// </summary>
	public static class SystemLanguageHeaderMappings
	{
		/// <summary>
		/// Each language has one region here: Portuguese maps to Brazil, and the two Chinese
		/// scripts map to mainland China and Taiwan.
		/// </summary>
		private static readonly Dictionary<SystemLanguage, string> _headers = new Dictionary<SystemLanguage, string>
		{
			{ SystemLanguage.English, "en-US" },
			{ SystemLanguage.French, "fr-FR" },
			{ SystemLanguage.German, "de-DE" },
			{ SystemLanguage.Italian, "it-IT" },
			{ SystemLanguage.Spanish, "es-ES" },
			{ SystemLanguage.Portuguese, "pt-BR" },
			{ SystemLanguage.Russian, "ru-RU" },
			{ SystemLanguage.Japanese, "ja-JP" },
			{ SystemLanguage.Korean, "ko-KR" },
			{ SystemLanguage.ChineseSimplified, "zh-CN" },
			{ SystemLanguage.ChineseTraditional, "zh-TW" },
		};

		public static string GetHeaderStringFromSystemLanguage(SystemLanguage language)
		{
			string header;
			// Languages not in the table, such as SystemLanguage.Dutch or Unknown, give the same
			// tag as English.
			return _headers.TryGetValue(language, out header) ? header : "en-US";
		}
	}
}
