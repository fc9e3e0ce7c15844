using UnityEngine;

namespace calmefen
{
    /// <summary>
    /// LocalizationComponent for a RichText: the text of languageKey in the current language,
    /// again each time it is enabled. An empty key leaves the text as it is.
    /// </summary>
    [RequireComponent(typeof(RichText))]
    public class LocalizationRichTextComponent : MonoBehaviour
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
            get { return GetComponent<RichText>().fontSize; }
            set { GetComponent<RichText>().fontSize = value; }
        }

        void OnEnable()
        {
            RefreshText();
        }

        void RefreshText()
        {
            if (!string.IsNullOrEmpty(_languageKey))
            {
                GetComponent<RichText>().text = Localization.GetText(_languageKey);
            }
        }
    }
}
