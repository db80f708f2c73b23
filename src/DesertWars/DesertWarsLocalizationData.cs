/*
 * Chooses the startup locale. A locale string saved under the PlayerPrefs key "CurrentLocale" is
 * used as it is. Only when none is saved is the device's system language mapped to a locale code,
 * and any language not listed falls back to en_US.
 */
namespace DesertWars
{
	using LordaraLib.Localization;
	using LordaraLib.SharedLogic;
	using UnityEngine;

	public class DesertWarsLocalizationData : LocalizationData
	{
		private const string DefaultLanguage = "en_US";

		protected override void ChooseCurrentLocale()
		{
			var deviceLanguage = Application.systemLanguage;
			string currentLocale= PlayerPrefs.GetString("CurrentLocale", "IsNotSet");
			// "IsNotSet" is the default passed to GetString, so getting it back means no locale
			// has been saved; this method only reads the key and never writes it.
			if (currentLocale == "IsNotSet")
			{
				switch (deviceLanguage)
				{
					case SystemLanguage.Russian:
						CurrentLocale = "ru_RU";
						break;
					case SystemLanguage.French:
						CurrentLocale = "fr_FR";
						break;
					case SystemLanguage.German:
						CurrentLocale = "de_DE";
						break;
					case SystemLanguage.Spanish:
					// Catalan shares Spanish's es_ES, and plain Chinese is treated as Simplified.
					case SystemLanguage.Catalan:
						CurrentLocale = "es_ES";
						break;
					case SystemLanguage.Portuguese:
						CurrentLocale = "pt_PT";
						break;
					case SystemLanguage.ChineseSimplified:
					case SystemLanguage.Chinese:
						CurrentLocale = "zh_CN";
						break;
					case SystemLanguage.ChineseTraditional:
						CurrentLocale = "zh_TW";
						break;
					case SystemLanguage.Japanese:
						CurrentLocale = "ja_JP";
						break;
					case SystemLanguage.Korean:
						CurrentLocale = "ko_KR";
						break;
					default:
						CurrentLocale = DefaultLanguage;
						break;
				}
			}
			else
			{
				CurrentLocale = currentLocale;
			}
		}
	}
}
