// calmefen and calmefen.Base both hold a Localization; files importing both mean this one.
global using Localization = calmefen.Base.Localization;

using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace calmefen.Base
{
    /// <summary>
    /// Key-to-text lookup. A language's texts are the JSON object in &lt;folder&gt;&lt;language
    /// name&gt;, for example "Configuration/English", read through ResourcesEx so that a
    /// downloaded copy wins. The chosen language is saved in PlayerPrefs under "language". A
    /// missing key returns the key itself.
    /// </summary>
    public class Localization
    {
        const string LANGUAGE_SAVE_KEY = "language";
        const string DEFAULT_FOLDER = "Configuration/";
        const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.English;

        static Dictionary<string, string> _mapTexts = new Dictionary<string, string>();
        static SystemLanguage _currentLanguage = DEFAULT_LANGUAGE;
        static string _languageFolder = null;

        /// <summary>
        /// Raised after a language change has loaded the new texts.
        /// </summary>
        public static event Action onLanguageChanged;

        /// <summary>
        /// The current language's name, e.g. "Japanese". Setting it saves it and reloads the
        /// texts of the loaded language folder; an unknown name is ignored.
        /// </summary>
        public static string language
        {
            get
            {
                return _currentLanguage.ToString();
            }
            set
            {
                SystemLanguage lang;
                if (!Enum.TryParse(value, out lang))
                {
                    Log.Warning("Localization language error: unknown language=" + value);
                    return;
                }
                SetCurrentLanguage(lang);
            }
        }

        /// <summary>
        /// Names of the languages that have a text file in the language folder.
        /// </summary>
        public static string[] knownLanguages
        {
            get
            {
                List<string> languages = new List<string>();
                foreach (SystemLanguage lang in Enum.GetValues(typeof(SystemLanguage)))
                {
                    if (HasLanguage(lang) && !languages.Contains(lang.ToString()))
                    {
                        languages.Add(lang.ToString());
                    }
                }
                return languages.ToArray();
            }
        }

        public static SystemLanguage GetCurrentLanguage()
        {
            return _currentLanguage;
        }

        static void SetCurrentLanguage(SystemLanguage lang)
        {
            _currentLanguage = lang;
            PlayerPrefs.SetString(LANGUAGE_SAVE_KEY, lang.ToString());
            PlayerPrefs.Save();
            if (_languageFolder != null)
            {
                Clear();
                LoadWithJsonResourcesOrLocalPath(_languageFolder, true);
            }
            if (onLanguageChanged != null)
            {
                onLanguageChanged();
            }
        }

        /// <summary>
        /// Picks the saved language, else the system language, else English, taking only a
        /// language that has a text file.
        /// </summary>
        public static void AutoSetCurrentLanuageWithLocalSave()
        {
            SystemLanguage lang;
            if (Enum.TryParse(PlayerPrefs.GetString(LANGUAGE_SAVE_KEY, string.Empty), out lang) && HasLanguage(lang))
            {
                SetCurrentLanguage(lang);
            }
            else if (HasLanguage(Application.systemLanguage))
            {
                SetCurrentLanguage(Application.systemLanguage);
            }
            else
            {
                SetCurrentLanguage(DEFAULT_LANGUAGE);
            }
        }

        /// <summary>
        /// Adds the texts of a JSON file to the loaded ones, replacing equal keys. With
        /// isLanguageFolder the path is a folder and the current language's file in it is read;
        /// the folder is kept so that a language change reloads from it.
        /// </summary>
        public static void LoadWithJsonResourcesOrLocalPath(string path, bool isLanguageFolder)
        {
            string filePath = path;
            if (isLanguageFolder)
            {
                _languageFolder = path;
                filePath = path + _currentLanguage.ToString();
            }
            TextAsset textAsset = ResourcesEx.LoadResourcesOrLocal(filePath) as TextAsset;
            if (textAsset == null)
            {
                Log.Error("Localization LoadWithJsonResourcesOrLocalPath error: not find path=" + filePath);
                return;
            }
            try
            {
                Dictionary<string, string> texts = JsonMapper.ToObject<Dictionary<string, string>>(textAsset.text);
                foreach (var item in texts)
                {
                    _mapTexts[item.Key] = item.Value;
                }
            }
            catch (Exception e)
            {
                Log.Error("Localization LoadWithJsonResourcesOrLocalPath error: path=" + filePath + " e=" + e.Message);
            }
        }

        public static void Clear()
        {
            _mapTexts.Clear();
        }

        /// <summary>
        /// A missing key gives defaultText when that is not empty, else the key. A written "\n"
        /// in the data becomes a line break.
        /// </summary>
        public static string GetText(string key, string defaultText = null)
        {
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            string text;
            if (!_mapTexts.TryGetValue(key, out text))
            {
                return string.IsNullOrEmpty(defaultText) ? key : defaultText;
            }
            return text.Replace("\\n", "\n");
        }

        public static string GetTextFormat(string key, params object[] args)
        {
            string text = GetText(key);
            if (args == null || args.Length == 0)
            {
                return text;
            }
            try
            {
                return string.Format(text, args);
            }
            catch (FormatException)
            {
                Log.Error("Localization GetTextFormat error: key=" + key + " text=" + text);
                return text;
            }
        }

        static bool HasLanguage(SystemLanguage lang)
        {
            return ResourcesEx.ExistsResourcesOrLocal((_languageFolder ?? DEFAULT_FOLDER) + lang.ToString());
        }
    }

    public static class LocalizationExtensionsClass
    {
        public static string GetTextFormat(this string key, params object[] args)
        {
            return Localization.GetTextFormat(key, args);
        }

        public static string LocalizationGettext(this string key)
        {
            return Localization.GetText(key);
        }

        public static string LocalizationGettextFormat(this string key, params object[] args)
        {
            return Localization.GetTextFormat(key, args);
        }
    }
}

namespace calmefen
{
    /// <summary>
    /// The same texts under the calmefen namespace.
    /// </summary>
    public class Localization : calmefen.Base.Localization
    {
    }
}
