using UnityEngine;
using UnityEngine.UI;

namespace calmefen
{
    /// <summary>
    /// Shows the text of languageKey in the current language on this object's Text, again each
    /// time it is enabled and while enabled on each language change. An empty key leaves the Text
    /// as it is.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LocalizationComponent : MonoBehaviour
    {
        [SerializeField] string _languageKey = "";

        public string languageKey
        {
            get { return _languageKey; }
            set
            {
                _languageKey = value;
                RefreshText();
            }
        }

        public int fontSize
        {
            get { return GetComponent<Text>().fontSize; }
            set { GetComponent<Text>().fontSize = value; }
        }

        void OnEnable()
        {
            Localization.onLanguageChanged += OnLanguageChanged;
            RefreshText();
        }

        void OnDisable()
        {
            Localization.onLanguageChanged -= OnLanguageChanged;
        }

        void OnLanguageChanged()
        {
            // A scene torn down without disabling its objects leaves its components behind here.
            if (this == null)
            {
                Localization.onLanguageChanged -= OnLanguageChanged;
                return;
            }
            RefreshText();
        }

        void RefreshText()
        {
            if (!string.IsNullOrEmpty(_languageKey))
            {
                GetComponent<Text>().text = Localization.GetText(_languageKey);
            }
        }
    }
}
