/*
 * Holds the game's translated strings, keyed first by text key and then by locale code, and
 * resolves lookups for the device's locale. The single instance is created on first access and
 * turns the device locale into the code used by the table and into a CultureInfo. Setup replaces
 * the whole table and then raises onLocalizationLoaded. GetLocalizedText reads the table and falls
 * back from the full locale code to its language part, then to the caller's default text.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LocalizationManager
{
	public static string EN_US = "en-US";


	private Dictionary<string, Dictionary<string,string>> _localizations;
	private string _localeCode = EN_US;
	private CultureInfo _currentCulture = CultureInfo.CurrentCulture;

	public delegate void LocalizationLoadedEvent();
	public LocalizationLoadedEvent onLocalizationLoaded;

	#region Singleton

	#region Singleton Definition
	private LocalizationManager()
	{
		this._localizations = new Dictionary<string, Dictionary<string, string>>();
	}

	public static LocalizationManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new LocalizationManager();
				// Assigning through the property runs the normalizing setter, so the first caller
				// already sees a mapped code and a matching culture.
				_instance.DefaultLocalization = ClickerHelpers.GetLocaleForKey("kCFLocaleIdentifierKey");
			}
			return _instance;
		}
	}
	private static LocalizationManager _instance;
	#endregion

	#endregion

	#region Public Properties

	public string DefaultLocalization
	{
		get { return _localeCode; }
		// Normalization runs in order. Underscores become hyphens, then a Simplified or
		// Traditional script marker maps to zh-CN or zh-TW, and a -NO or -ID region maps to nb-NO
		// or id-ID. For example, zh_Hans_CN becomes zh-Hans-CN and then zh-CN, and nn-NO also
		// becomes nb-NO. The checks are case sensitive.
		set
		{
			_localeCode = value.Replace("_", "-");

			if((_localeCode.Contains("Hans") || _localeCode.Contains("CHS")))
			{
				_localeCode = "zh-CN";
			}
			else if(_localeCode.Contains("Hant") || _localeCode.Contains("CHT"))
			{
				_localeCode = "zh-TW";
			}
			else if(_localeCode.Contains("-NO")) // NO is the iso 2 code but the game uses NB
			{
				_localeCode = "nb-NO";
			}
			else if(_localeCode.Contains("-ID")) // ID is the iso 2 code but the game uses in for id
			{
				_localeCode = "id-ID";
			}

            try
			{
				_currentCulture = new CultureInfo(_localeCode);
			}
			catch
			{
				// When .NET knows no culture for the code, only the culture falls back to a region
				// code for its language part. _localeCode keeps the unrecognized value for text
				// lookups.
				var currentNeutralCode = GetShortLocaleCode();
				var newRegionCode = RegionSpecificCode(currentNeutralCode);
				_currentCulture = new CultureInfo(newRegionCode);
			}
		}
	}

    /// <summary>
    /// Logs every culture .NET reports as a warning, sorted as text under a two-line header. Each
    /// line gives the culture's name, its specific culture, or (none) when none can be created, and
    /// its English name.
    /// </summary>
    private void PrintCultureNames()
    {
        var lines = new List<string>();

        foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.AllCultures))
        {
            string specCultureName = "(none)";
            try { specCultureName = CultureInfo.CreateSpecificCulture(ci.Name).Name; }
            catch { }
            lines.Add(string.Format("{0,-12}{1,-12}{2}", ci.Name, specCultureName, ci.EnglishName));
        }
        lines.Sort();

        UnityEngine.Debug.LogWarning("CULTURE   SPEC.CULTURE  ENGLISH NAME");
        UnityEngine.Debug.LogWarning("--------------------------------------------------------------");
        foreach (var line in lines)
        {
            UnityEngine.Debug.LogWarning(line);
        }
    }

    public CultureInfo CurrentCulture
	{
		get { return _currentCulture;  }
	}
	#endregion

	#region Private Methods

	/// <summary>
	/// Unlisted languages fall back to en-US, so every result is a language-plus-region code.
	/// </summary>
	private string RegionSpecificCode(string neutralCode)
	{
		if (neutralCode.Equals("zh", StringComparison.OrdinalIgnoreCase)) // On iOS we recieve just "zh" as the neutral code
		{
			return "zh-CN";
		}

		if (neutralCode.Equals("de", StringComparison.OrdinalIgnoreCase))
		{
			return "de-DE";
		}
		if (neutralCode.Equals("fr", StringComparison.OrdinalIgnoreCase))
		{
			return "fr-FR";
		}
		if (neutralCode.Equals("da", StringComparison.OrdinalIgnoreCase))
		{
			return "da-DK";
		}
		if (neutralCode.Equals("nl", StringComparison.OrdinalIgnoreCase))
		{
			return "nl-NL";
		}
		if (neutralCode.Equals("fi", StringComparison.OrdinalIgnoreCase))
		{
			return "fi-FI";
		}
		if (neutralCode.Equals("id", StringComparison.OrdinalIgnoreCase))
		{
			return "id-ID";
		}
		if (neutralCode.Equals("it", StringComparison.OrdinalIgnoreCase))
		{
			return "it-IT";
		}
		if (neutralCode.Equals("ja", StringComparison.OrdinalIgnoreCase))
		{
			return "ja-JP";
		}
		if (neutralCode.Equals("ko", StringComparison.OrdinalIgnoreCase))
		{
			return "ko-KR";
		}
		if (neutralCode.Equals("nb", StringComparison.OrdinalIgnoreCase))
		{
			return "nb-NO";
		}
		if (neutralCode.Equals("pt", StringComparison.OrdinalIgnoreCase))
		{
			return "pt-PT";
		}
		if (neutralCode.Equals("ru", StringComparison.OrdinalIgnoreCase))
		{
			return "ru-RU";
		}
		if (neutralCode.Equals("es", StringComparison.OrdinalIgnoreCase))
		{
			return "es-ES";
		}
		if (neutralCode.Equals("sv", StringComparison.OrdinalIgnoreCase))
		{
			return "sv-SE";
		}
		if (neutralCode.Equals("tr", StringComparison.OrdinalIgnoreCase))
		{
			return "tr-TR";
		}
		if (neutralCode.Equals("vi", StringComparison.OrdinalIgnoreCase))
		{
			return "vi-VN";
		}

		// Defaulting if we can't find the code

		return "en-US";
	}

	/// <summary>
	/// Each row must be a dictionary with a Key entry, and every other column becomes a locale code
	/// mapped to text. A repeated key or a row missing Key throws. Null data leaves an empty table
	/// and raises no event.
	/// </summary>
	public void Setup(List<object> localizationData)
	{
		this._localizations = new Dictionary<string, Dictionary<string, string>>();

		if(localizationData != null)
		{

			for(int i = 0; i < localizationData.Count; i++)
			{
				var row = localizationData[i] as Dictionary<string, object>;
				var localization = new Dictionary<string, string>();
				string key = row["Key"].ToString();



				foreach(string localeID in row.Keys)
				{
					if(!localeID.Equals("Key"))
					{
						localization.Add(localeID, row[localeID].ToString());
					}
				}

				_localizations.Add(key, localization);
			}

			//Fire off loaded event
			if(onLocalizationLoaded != null)
			{
				onLocalizationLoaded();
			}
		}
	}

	public string GetLocalizedText(string localizationKey, string defaultText)
	{
		string localizedText = defaultText;

		if(_localizations.ContainsKey(localizationKey))
		{
			var textsByLocale = _localizations[localizationKey];

			// An empty string under the full locale keeps the default and does not fall back to
			// the language part. The fallback runs only when that column is absent, so pt-BR reads
			// the pt column when the table has no pt-BR column.
			if(textsByLocale.ContainsKey(_localeCode))
			{
				if(textsByLocale[_localeCode].Length > 0)
				{
					localizedText = textsByLocale[_localeCode];
				}
			}
			else // no regional strings for this key
			{
				var neutralLocale = GetShortLocaleCode();

				if(neutralLocale != null && textsByLocale.ContainsKey(neutralLocale))
				{

					if(textsByLocale[neutralLocale].Length > 0)
					{
						localizedText = textsByLocale[neutralLocale];
					}
				}
			}
		}

		return localizedText;
	}


	/// <summary>
	/// Returns the text before the first hyphen, such as zh from zh-CN, or null when the code is
	/// empty or made only of hyphens.
	/// </summary>
	public string GetShortLocaleCode()
	{
		string shortCode = null;

		// Get the first set of chars of the short code
		var splitData = _localeCode.Split(new [] {'-'}, StringSplitOptions.RemoveEmptyEntries);

		if(splitData.Length > 0)
		{
			shortCode = splitData[0];
		}

		return shortCode;
	}

	#endregion
}
