/*
 * Wraps the I2 Localization manager. Localize fetches a term's translation with <br> turned into
 * line breaks, and templates pre-render formats such as the store price. The static Get* helpers
 * only build term keys for later lookup. ExecuteInEditMode makes Awake and Start also run in the
 * editor.
 */
using I2.Loc;
using System;
using UnityEngine;
using LorvaTor;
using System.Collections.Generic;

namespace App
{
	[ExecuteInEditMode]
	public class Localization : MonoBehaviour
	{
		public const string LANG_EN = "English";
		public const string LANG_FR = "French (Canada)";

		public LanguageSource source;
		public string priceFormatKey = "Store/store_price_format";
		/// <summary>
		/// Cached copy of the current language, refreshed in Start and by SetLang.
		/// </summary>
		[ReadOnly]
		public string lang;
		public StringTemplates templates = new StringTemplates ();
		
		private void Awake ()
		{
			AddTemplate (priceFormatKey);
		}

		private void Start()
		{
			lang = LocalizationManager.CurrentLanguage;
		}

		private void OnDestroy()
		{
		}
		
		/// <summary>
		/// An empty or missing translation is logged but still registered as the template.
		/// </summary>
		public void AddTemplate (string key)
		{
			var template = Localize (key);
			if (string.IsNullOrEmpty(template)) {
				Debug.LogError ("Locale '" + key + "' is not defined or empty!");
			}
			templates.AddTemplate (key, template);
		}

		public static string Localize (string key) {
			return LocalizationManager.GetTermTranslation (key).Replace("<br>", "\r\n");
		}

		public bool HasLocale (string key) {
			return !string.IsNullOrEmpty(LocalizationManager.GetTermTranslation (key));
		}

		public string LocalizePrice (float price, string currencyCode = "$")
		{
			// Formats with two decimals, e.g. 4.5 becomes "4.50", using the current culture's
			// decimal separator; the string is passed to the price template under the "$" key.
			var priceStr = string.Format ("{0:0.00}", price);
			return templates.Render(priceFormatKey, new KeyValuePair<string, string>("$", priceStr));
		}

		// Language Setter ------------------
		public string SetLang (string language)
		{
			// For an unknown language the current one stays, and the return value is whatever
			// language is active afterwards.
			if (LocalizationManager.HasLanguage (language, true, true)) {
				LocalizationManager.CurrentLanguage = language;
			} else {
				Debug.LogError ("Language not found: '" + language + "'");
			}

			return lang = LocalizationManager.CurrentLanguage;
		}

		// Locales -------------------------------
		public static string GetDistance(float distance)
		{
			// e.g. 12.5 gives "12.5f".
			return string.Format("{0}{1}", distance, "f");
		}

		public static string GetCurrency(Store.Currency currency, int amountReference = 2)
		{
			var key = "store_currency_" + currency.ToString();
			// An amountReference of 1 picks the singular key; e.g. soft with 1 gives
			// "store_currency_soft_single", and any other amount gives the plain key.
			if (amountReference == 1) key += "_single";
			return key;
		}

		public static string GetRessourceLocale(Store.Resource resource, int amountReference = 2)
		{
			// Hard and soft resources reuse the currency keys; other resources get "resource_"
			// keys with the same singular rule.
			if (resource == Store.Resource.hard) {
				return Localization.GetCurrency (Store.Currency.hard, amountReference);
			} else if (resource == Store.Resource.soft) {
				return Localization.GetCurrency (Store.Currency.soft, amountReference);
			}

			var key = "resource_" + resource.ToString();
			if (amountReference == 1) key += "_single";
			return key;
		}

		public static string GetUnit (UnitType unit)
		{
			return "Units/unit_" + unit.id;
		}

		public static string GetUnitDesc (UnitType unit)
		{
			return GetUnit (unit) + "_desc";
		}

		public static string GetPack (Pack pack, bool withPackLocale = false)
		{
			// Without an id no key can be built, so an empty string is returned after logging.
			if (string.IsNullOrEmpty (pack.id)) {
				Debug.LogError ("pack: " + pack + " has no Id");
				return string.Empty;
			}

			if (withPackLocale) {
				return "pack_" + pack.id + "_pack";
			}

			return "pack_" + pack.id;
		}

		public static string GetStat (Stat stat)
		{
			return "Stats/stat_" + stat.type.id;
		}

		public static string GetAchievement (LorvaTor.Achievements.Achievement achievement)
		{
			return "Achievements/" + achievement.title;
		}
	}
}
