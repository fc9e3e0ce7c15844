using UnityEngine;
using UnityEngine.UI;

namespace calmefen
{
    /// <summary>
    /// Shows the text of languageKey in the current language on this object's Text, again each
    /// time it is enabled so a language change shows. An empty key leaves the Text as it is.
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
