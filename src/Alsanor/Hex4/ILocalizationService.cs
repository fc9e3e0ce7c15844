using UnityEngine;

using Alsanor.Foundation.Json;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	/// <summary>
	/// The interface to localize texts and set the language on the device.
	/// </summary>
	public interface ILocalizationService
	{
		/// <summary>
		/// Sets the language.
		/// </summary>
		/// <param name="languageIsoCode">Language iso code.</param>
		void SetLanguage(string languageIsoCode);

		/// <summary>
		/// Return the localized text for a key
		/// </summary>
		/// <param name="key">the localization lookup key</param>
		/// <returns>the localized string</returns>
		string GetText(string key, params object[] values);

		/// <summary>
		/// Return the localized text for a key and amount. 
		/// </summary>
		/// <param name="key">the localization lookup key</param>
		/// <param name="amount">the amount for the [sg];[pl] conversion</param>
		/// <param name="values">additional parameters</param>
		/// <returns>the localized string</returns>
		string GetText(LocalizationService.LocalizationKey key, int amount, params object[] values);

		/// <summary>
		/// Sets the data from the config.
		/// </summary>
		/// <param name="dic">the data as Json</param> 
		void SetDataFromConfig (string dic);
	}
}
