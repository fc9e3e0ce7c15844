/*
 * Sets the UILabel on this object to the localized text for label_key once, at Start, using the
 * service from ModelInstance. Later language changes do not update it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Hex4 {
    public class LocalizationLabel : MonoBehaviour
    {
        private UILabel label;
        public string label_key; 

        void Start ()
        {
            ILocalizationService localizationService = ModelInstance.Instance.localizationService;
            label = gameObject.GetComponent<UILabel>();
            if (localizationService != null && label != null) {
                string text = localizationService.GetText (label_key);
                label.text = text;
            }
        }
    }
}
