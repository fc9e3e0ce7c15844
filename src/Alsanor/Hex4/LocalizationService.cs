/*
 * Serves localized strings from a key-to-text map loaded from JSON under Configuration/.
 * SetLanguage replaces the map with the file for the given code, falling back to en;
 * SetDataFromConfig replaces it from a JSON string. GetText resolves a key, optionally picks the
 * plural key through LocalizationKey, formats the text with the given values and turns literal \n
 * sequences into newlines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using calmefen;

namespace Alsanor.Hex4 
{
    public class LocalizationService : MonoBehaviour, ILocalizationService
    {
        private const string LOCALIZATION_FILES_PATH = "Configuration/";
        private const string DEFAULT_LANG = "en";

        private IDictionary<string, string> _map = new Dictionary<string, string> ();

        public void SetLanguage(string languageIsoCode)
        {
            Log.Info("LOCALIZATION : SETTING LANGUAGE TO " + languageIsoCode);
            _map = GetData(languageIsoCode);
        }

        public string GetText(string key, params object[] values)
        {
            return GetTextValue(key, values);
        }

        /// <summary>
        /// The amount becomes {0} and the other values shift up by one. For example, key ("life",
        /// "lives") with amount 3 and value "x" looks up "lives" with {3, "x"}.
        /// </summary>
        public string GetText(LocalizationKey key, int amount, params object[] values)
        {
            object[] parameters = new object[values.Length + 1];
            parameters[0] = amount;
            Array.Copy(values, 0, parameters, 1, values.Length);
            return GetTextValue(key.GetKey(amount), parameters);
        }

        private string GetTextValue(string key, object[] values)
        {
            string localizedText;
            lock (_map) {
                // A missing key returns the key itself as the text.
                localizedText = _map.ContainsKey( key ) ? _map[key] : key;
            }
            // Formatting runs only when values are given; the text must then be a valid format
            // string for them, or string.Format throws FormatException.
            if (values != null && values.Length > 0) {
                localizedText = string.Format(localizedText, values);
            }
            // Replaces the two characters backslash and n, as stored in the data, with a real
            // newline.
            localizedText = localizedText.Replace("\\n", "\n");
            return localizedText;
        }

        public class LocalizationKey
        {
            private readonly string _singular;
            private readonly string _plural;

            public LocalizationKey(string key)
            {
                _singular = key;
            }

            public LocalizationKey(string singular, string plural)
            {
                _singular = singular;
                _plural = plural;
            }

            public string GetKey(int num)
            {
                // Every count other than 1 uses the plural, including 0. A key built with one
                // string always returns that string.
                bool isSingular = num == 1 || _plural == null;
                return isSingular ? _singular : _plural;
            }
        }

        /// <summary>
        /// On a parse failure the error is logged and the previous map is kept.
        /// </summary>
        public void SetDataFromConfig(string config)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            try {
                Dictionary<string, string> data = JsonMapper.ToObject<Dictionary<string, string>>(config);
                if (dict != null) {
                    dict = data;
                    _map = dict;
                    Log.Info("LOCALIZATION : SUCCESS");
                }
            } catch (Exception ex) {
                Log.Error ("LOCALIZATION : FAILED TO READ DATA (PARSING FAILED)", ex.Message);
            }
        }

        /// <summary>
        /// Returns an empty dictionary when neither the requested file nor the en file loads, or
        /// when parsing fails. Every lookup then returns its key.
        /// </summary>
        private IDictionary<string, string> GetData (string lang)
        {
            Dictionary<string, string> dict = new Dictionary<string, string> ();

            string path = LOCALIZATION_FILES_PATH + lang;
            Log.Info("LOCALIZATION : TRY TO READ DATA FROM " + path);
            TextAsset json_subor = ResourcesEx.LoadResourcesOrLocal(path) as TextAsset;
            // A missing language file falls back to en.
            if (json_subor == null) {
                Log.Info("LOCALIZATION : USING DEFAULT LANGUAGE " + DEFAULT_LANG);
                path = LOCALIZATION_FILES_PATH + DEFAULT_LANG;
                json_subor = ResourcesEx.LoadResourcesOrLocal(path) as TextAsset;
            }
            if (json_subor != null) {
                try {
                    Dictionary<string, string> data = JsonMapper.ToObject<Dictionary<string, string>>(json_subor.text);
                    if (dict != null) {
                        dict = data;
                        Log.Info("LOCALIZATION : SUCCESS");
                    }
                } catch (Exception ex) {
                    Log.Error ("LOCALIZATION : FAILED TO READ DATA (PARSING FAILED)", ex.Message);
                }
            }
            else {
                Log.Info("LOCALIZATION : FAILED TO READ DATA (DATA NOT FOUND)");
            }
            return dict;
        }
    }
}
