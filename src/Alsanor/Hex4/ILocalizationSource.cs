using System.Collections.Generic;

using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Localized string tables, one per language.
	/// </summary>
	public interface ILocalizationSource 
	{
		/// <summary>
		/// Gets the source from a certain language.
		/// </summary>
		/// <value>The source.</value>
		Dictionary<string,string> source { get; }
		/// <summary>
		/// update the source Dictionary of a certain language
		/// </summary>
		/// <param name="key">The loaded language.</param>
		/// <param name="data">The data.</param>
		 
		void Update(string key ,Alsanor.Foundation.Json.JSONNode data);
		/// <summary>
		/// Gets the source by lang.
		/// </summary>
		/// <returns>The source by lang.</returns>
		/// <param name="lang">Lang.</param>
		string GetSourceByLang(string lang);
	}
}
