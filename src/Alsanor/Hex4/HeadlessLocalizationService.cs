/*
 * Localization service that ignores language and config data and returns an empty string for every
 * key, so every looked-up text resolves to blank.
 */
namespace Alsanor.Hex4 {
    public class HeadlessLocalizationService : ILocalizationService {

        public void SetLanguage(string languageIsoCode) {
        }

        public string GetText(string key, params object[] values) {
            return string.Empty;
        }

        public string GetText(LocalizationService.LocalizationKey key, int amount, params object[] values) {
            return string.Empty;
        }

        public void SetDataFromConfig(string dic) {
        }
    }
}
