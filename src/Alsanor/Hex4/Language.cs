using UnityEngine;

namespace Alsanor.Hex4
{
    public static class Language
    {
        /// <summary>
        /// The short language code the server settings use: "jp" for Japanese, "zh" and "zh-tw"
        /// for Chinese, "en" for every other language.
        /// </summary>
        public static string SystemLanguageISOCode(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.Japanese:
                    return "jp";
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                    return "zh";
                case SystemLanguage.ChineseTraditional:
                    return "zh-tw";
                default:
                    return "en";
            }
        }
    }
}
