/*
 * Keeps the localization interface in place while doing no work. Update and GetSourceByLang only
 * log an error pointing to calmefen.Localization, GetSourceByLang returns an empty string, and
 * source exposes a dictionary this class does not fill.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class LocalizationSource : ILocalizationSource
	{
		public LocalizationSource()
		{
		}

		private Dictionary<string, string> _source = new Dictionary<string, string> ();
		public Dictionary<string, string> source
		{
			get 
			{
				return _source;
			}
		}

		public void Update(string key, JSONNode data)
		{
            calmefen.Log.Error("LocalizationSource Update: Objsoete function, please use calmefen.Localization instead");
        }

		public string GetSourceByLang(string lang)
		{
            calmefen.Log.Error("LocalizationSource GetSourceByLang: Objsoete function, please use calmefen.Localization instead");
            return string.Empty;
        }
    }
}
